/*
 * Flies a catapult shot on a ballistic arc to a set point and deals area damage when its flight
 * time runs out. SetTarget must run before the first FixedUpdate, because it fixes the flight time
 * that calcLaunchSpeed uses. FixedUpdate applies the launch velocity once, and Update then counts
 * down to Explode. Enemies touched in flight are only listed; at the explosion, only those still
 * within 1.5 units take damage.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatapultSpecial : MonoBehaviour {
	public GameObject tower;
	public GameObject impact;
	public GameObject flameImpact;
	public float areaDamage;
	public float minimumAirTime;
	public float maximumAirTime;
	public float airTimePerUnit;
	private float airTime;
	private Vector3 target;

	public float speed;
	Rigidbody rigid;
	private List<GameObject> enemies = new List<GameObject>();
	public bool fireOnce = true;
	public bool hasMage;
	public GameObject flameEffect;
	public AudioClip catapultImpact;

	private TestManager testManager;

	void Start () {
		rigid = GetComponent<Rigidbody>();
		testManager = GameObject.FindWithTag("TestManager").GetComponent<TestManager>();

		if(hasMage) {
			flameEffect.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update () {
		// The countdown starts only after FixedUpdate has launched the shot and cleared fireOnce.
		if(!fireOnce) {
			airTime -= Time.deltaTime;
		}

		if(airTime <= 0.0f) {
			AudioSource.PlayClipAtPoint(catapultImpact, transform.position);
			Explode();
		}
	}

	void FixedUpdate() {
		if(fireOnce) {
			rigid.AddForce(calcLaunchSpeed(), ForceMode.VelocityChange);
			fireOnce = false;
		}
	}

	void Explode() {
		//implosive damage over a short radius
		if(hasMage) {
			Instantiate(flameImpact, transform.position, impact.transform.rotation);
		} else  {
			Instantiate(impact, transform.position, impact.transform.rotation);
		}

		bool foundEnemy = true;

		// Drains the list from the front. Null entries and those more than 1.5 units from the
		// landing point get nothing. The rest are damaged and marked. Every entry is removed, so
		// the loop ends when the list is empty.
		while(enemies.Count > 0 && foundEnemy) {
			if(enemies[0] == null) {
				enemies.RemoveAt(0);
			} else if(Vector3.Distance(transform.position, enemies[0].transform.position) > 1.5f) {
					enemies.RemoveAt(0);}
				else {
					//hit, cool cool
					enemies[0].GetComponent<Enemy>().TakeDamage(areaDamage);
					testManager.LogDamageDealt(areaDamage, tower, enemies[0]);
					if(hasMage) {
						enemies[0].GetComponent<Enemy>().StatusFire(areaDamage);
					}

					tower.GetComponent<Tower>().arthur.GetComponent<Arthur>().MarkEnemyForSpecial(enemies[0]);
					enemies.RemoveAt(0);
				}
		}
		Destroy(gameObject);
	}

	public void SetTarget(Vector3 newTarget) {
		target = newTarget;

		float targetDist = Vector3.Distance(target, transform.position);
		// Flight time grows with distance, then is clamped. For example, airTimePerUnit 0.2 and a
		// 10-unit target give 2 seconds, unless that falls outside the minimum or maximum.
		airTime = airTimePerUnit* targetDist;

		if(airTime < minimumAirTime) {
			airTime = minimumAirTime;
		}
		if(airTime > maximumAirTime) {
			airTime = maximumAirTime;
		}
	}

	Vector3 calcLaunchSpeed() {
		Vector3 toTarget = target - transform.position;

		Vector3 toTargetXZ = toTarget;
		toTargetXZ.y = 0;

		float y = toTarget.y;
		float xz = toTargetXZ.magnitude;

		float t = airTime;
		// Solves y = v0y*t - g*t*t/2 so the shot reaches the target height after exactly t
		// seconds, while horizontal speed stays at distance over time. For example, y 0, t 2 and g
		// 9.81 give v0y 9.81.
		float v0y = y / t + 0.5f * Physics.gravity.magnitude * t;
		float v0xz = xz / t;

		Vector3 result = toTargetXZ.normalized;
		result *= v0xz;
		result.y = v0y;

		return result;
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Enemy") {
			//deal no damage, but add it to the list on hit
			bool alreadyListed =false;
			foreach(GameObject enemy in enemies ) {
				if(enemy == other.gameObject) {
					alreadyListed = true;
				}
			}

			if(!alreadyListed) {
				enemies.Add(other.gameObject);
			}
		}
	}
}
