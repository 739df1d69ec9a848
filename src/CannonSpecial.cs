/*
 * Turns the cannon shell into an area blast on its first enemy contact, passing the firing tower
 * and mage flag to the spawned blast.
 */
using UnityEngine;

public class CannonSpecial : ProjectileSiegeAttack {
	public GameObject cannonBlast;
	public AudioClip cannonImpact;
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Enemy") {
			AudioSource.PlayClipAtPoint(cannonImpact, transform.position);
			Explode();
		}
	}

	void Explode() {
		Vector3 adjustPos = new Vector3(transform.position.x, transform.position.y+.5f, transform.position.z);
		GameObject blast = (GameObject)Instantiate(cannonBlast, adjustPos, cannonBlast.transform.rotation);
		blast.GetComponentInChildren<CannonBlast>().tower = this.tower;
		blast.GetComponentInChildren<CannonBlast>().hasMage = this.hasMage;

		// The shell is removed at once, while the blast object is kept for 1.5 seconds.
		Destroy(gameObject);

		Destroy(blast, 1.5f);
	}
}
