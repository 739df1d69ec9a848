using UnityEngine;
using System.Collections;

//New class to contain information for cannon attack
public class TowerCannon : Tower {
	public GameObject specialPrefab;
	public float specialRange;

	// Use this for initialization
	protected override void Start () {
		base.Start();
		enableSpecial = true;
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	protected override IEnumerator FireSpecial(Vector3 targetPos) {
		// override to shoot in direction that player clicked
		targetPos = new Vector3(targetPos.x, 1.3f, targetPos.z);

		enableSpecial = false; //disable until cooldown finished
		animator.Play("Fire");

		// The projectile spawns only after the animation's attackDelay, so it lines up with the
		// firing frame.
		yield return new WaitForSeconds(animator.GetFloat("attackDelay"));
		Fire.Play();

		GameObject newSpecial = (GameObject)Instantiate(specialPrefab);
		newSpecial.transform.position = new Vector3(transform.position.x, 1.3f, transform.position.z);
		newSpecial.GetComponent<CannonSpecial>().tower = this.gameObject;
		newSpecial.GetComponent<CannonSpecial>().SetTarget(targetPos);
		newSpecial.GetComponent<CannonSpecial>().SetRange(specialRange);
		// Copied onto the projectile, which in turn passes it to its blast when it bursts.
		newSpecial.GetComponent<CannonSpecial>().hasMage = this.hasMage;

		StartCoroutine(SpecialCooldown());
		

	}
}
