using UnityEngine;
using System.Collections;

//New class to contain information for catapult attack
public class TowerCatapult : Tower {
	public GameObject specialPrefab;

	protected override void Start () {
		base.Start();
		enableSpecial = true;
	}

	protected override IEnumerator FireSpecial(Vector3 targetPos) {
		enableSpecial = false; //disable until cooldown finished
		animator.Play("Fire");
		yield return new WaitForSeconds(animator.GetFloat("attackDelay"));
		Fire.Play();

		// The boulder needs tower, hasMage and its target before its first frame.
		GameObject newSpecial = (GameObject)Instantiate(specialPrefab, transform.position, specialPrefab.transform.rotation);
		CatapultSpecial boulder = newSpecial.GetComponent<CatapultSpecial>();
		boulder.tower = this.gameObject;
		boulder.hasMage = this.hasMage;
		boulder.SetTarget(targetPos);

		StartCoroutine(SpecialCooldown());
	}
}
