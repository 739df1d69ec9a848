/*
 * Damages each enemy collider that enters this trigger, logs the hit with the TestManager against
 * the firing tower, sets the enemy on fire when hasMage is set, and marks it for the Arthur
 * special of the tower that fired. tower and damage must be set before the first hit, and Start
 * must find an active object tagged TestManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cannonball's burst: hits each enemy in it once, as BallistaSpecial does.
/// </summary>
public class CannonBlast : MonoBehaviour {
	public GameObject tower;
	public bool hasMage;
	public float damage;

	/// <summary>
	/// Enemies already hit by this blast; an enemy that leaves and enters again is not damaged a
	/// second time.
	/// </summary>
	private List<GameObject> enemies = new List<GameObject>();
	private TestManager testManager;

	void Start () {
		testManager = GameObject.FindWithTag("TestManager").GetComponent<TestManager>();
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Enemy" && !enemies.Contains(other.gameObject)) {
			enemies.Add(other.gameObject);
			other.gameObject.GetComponent<Enemy>().TakeDamage(damage);
			testManager.LogDamageDealt(damage, tower, other.gameObject);
			if(hasMage) {
				other.gameObject.GetComponent<Enemy>().StatusFire(damage);
			}

			tower.GetComponent<Tower>().arthur.GetComponent<Arthur>().MarkEnemyForSpecial(other.gameObject);
		}
	}
}
