/*
 * Makes the ballista bolt pierce: it damages each enemy it passes through once and is not
 * destroyed on a hit.
 */
using UnityEngine;

public class BallistaSpecial : ProjectileSiegeAttack {
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Enemy") {
			bool spearHit =false;
			// The inherited enemies list holds every enemy already struck, so an enemy that stays
			// in or re-enters the trigger is not damaged again.
			foreach(GameObject enemy in enemies ) {
				if(enemy == other.gameObject) {
					spearHit = true;
				}
			}

			if(!spearHit) {
				enemies.Add(other.gameObject);
				other.gameObject.GetComponent<Enemy>().TakeDamage(damage);
				testManager.LogDamageDealt(damage, tower, other.gameObject);
				if(hasMage) {
					other.gameObject.GetComponent<Enemy>().StatusFire(damage);
				}

				tower.GetComponent<Tower>().arthur.GetComponent<Arthur>().MarkEnemyForSpecial(other.gameObject);
				Vector3 adjustPos = new Vector3(transform.position.x, transform.position.y+.5f, transform.position.z);
				GameObject impactObject = (GameObject)Instantiate(impact, adjustPos, impact.transform.rotation);
				Destroy(impactObject, 5.0f);
			}
		}
	}


}
