/*
 * Slows enemies that enter the spill. Every tickInterval seconds it checks each listed enemy:
 * missing ones are dropped, those beyond tarRadius have speed and tar burn restored and are
 * dropped, and those inside are marked and, if the tar is lit, burned. The tar lights from a mage
 * tower or from a touching mage shot or burning spill, and stays lit. On destroy, surviving listed
 * enemies are restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TarSpill : MonoBehaviour {
	public bool hasMage;
	public bool onFire;

	public GameObject tarBubbles;
	public GameObject tarFlames;

	private List<GameObject> enemies = new List<GameObject>();
	public float slowAmount = 0.5f;
	public float fireDamage = 10f;
	public float tickInterval = 0.5f;
	private bool canTick = true;

	private float tarRadius = 2.1f;

	void Update() {
		if(hasMage || onFire) {
			tarBubbles.SetActive(false);
			tarFlames.SetActive(true);
		}

		if(canTick) {
			int i = 0;
			// i advances only when an entry stays, because RemoveAt shifts the next entry into
			// slot i.
			while(i < enemies.Count) {
				if(enemies[i] == null) {
					enemies.RemoveAt(i);
				}
				else if(Vector3.Distance(enemies[i].transform.position, transform.position) > tarRadius) {
					enemies[i].GetComponent<Enemy>().RestoreSpeed();
					enemies[i].GetComponent<Enemy>().StopStatusFireTar();
					enemies.RemoveAt(i);
				} else {
					if(!enemies[i].GetComponent<Enemy>().hasDied) {
						GameObject.FindWithTag("Arthur").GetComponent<Arthur>().MarkEnemyForSpecial(enemies[i]);
					}

					if(hasMage || onFire) {
						enemies[i].GetComponent<Enemy>().StatusFire(fireDamage/2);
						enemies[i].GetComponent<Enemy>().StatusFireTar(fireDamage);
					}
					i++;
				}
			}

			// CooldownTick clears canTick at once, so the next scan waits tickInterval seconds;
			// 0.5 gives two scans a second.
			StartCoroutine(CooldownTick());
		}
	}

	private IEnumerator CooldownTick() {
		canTick = false;
		yield return new WaitForSeconds(tickInterval);
		canTick = true;
	}

	void OnTriggerEnter(Collider other) {
		if(other.GetComponent<CatapultSpecial>() != null && other.GetComponent<CatapultSpecial>().hasMage) {
			onFire = true;
		} else if(other.GetComponent<ProjectileSiegeAttack>() != null && other.GetComponent<ProjectileSiegeAttack>().hasMage) {
			onFire = true;
		}else if(other.GetComponent<TarSpill>() != null) {
			if(other.GetComponent<TarSpill>().hasMage || other.GetComponent<TarSpill>().onFire) {
				onFire = true;
			}
		}

		if(other.tag == "Enemy" && !enemies.Contains(other.gameObject)) {
			enemies.Add(other.gameObject);
			other.gameObject.GetComponent<Enemy>().StatusSlow(slowAmount);
		}
	}

	void OnDestroy() {
		foreach(GameObject enemy in enemies) {
			if(enemy != null) {
			enemy.GetComponent<Enemy>().RestoreSpeed();
			enemy.GetComponent<Enemy>().StopStatusFireTar();
			}
		}
	}
}
