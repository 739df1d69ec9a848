/*
 * Fires the ballista special: after the Fire animation's attackDelay, it spawns a bolt at height
 * 1.3 aimed at the target at that height, passes it the tower, range and mage flag, and then
 * starts the cooldown.
 */
using UnityEngine;
using System.Collections;

//New class to contain information for ballista attack
public class TowerBallista : Tower {
	private GameObject babyArrow;
	public GameObject specialPrefab;
	public float specialRange;
	// Use this for initialization
	protected override void Start () {
		base.Start();
		enableSpecial = true;

		babyArrow = transform.FindChild("Arrow").gameObject;
	}

	protected override void Update() {
		base.Update();
	}

	protected override IEnumerator FireSpecial(Vector3 targetPos) {
		// override to shoot in direction that player clicked
		targetPos = new Vector3(targetPos.x, 1.3f, targetPos.z);

		enableSpecial = false; //disable until cooldown finished
		// The arrow on the loaded ballista is hidden while firing and shown again half a second
		// after the bolt launches.
		babyArrow.SetActive(false);
		animator.Play("Fire");
		yield return new WaitForSeconds(animator.GetFloat("attackDelay"));
		Fire.Play();
		GameObject newSpecial = (GameObject)Instantiate(specialPrefab);
		newSpecial.transform.position = new Vector3(transform.position.x, 1.3f, transform.position.z);

		newSpecial.GetComponent<BallistaSpecial>().tower = this.gameObject;
		newSpecial.GetComponent<BallistaSpecial>().SetTarget(targetPos);
		newSpecial.GetComponent<BallistaSpecial>().SetRange(specialRange);
		newSpecial.GetComponent<BallistaSpecial>().hasMage = this.hasMage;

		StartCoroutine(SpecialCooldown());

		StartCoroutine(BabyArrow());
	}

	IEnumerator BabyArrow() {
		yield return new WaitForSeconds(.5f);
		babyArrow.SetActive(true);
	}
}
