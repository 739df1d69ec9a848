using UnityEngine;
using System.Collections;

/// <summary>
/// Tar tower that grows a spill at its own position rather than at the dragged target.
/// </summary>
public class TowerTarOld : Tower {

	public float spillTotal;
	public float spillIncrement;

	protected override void Update () {
		
	}

	protected override void Start () {
		base.Start();
		enableSpecial = true;
	}

	//Fires the special action and starts its cooldown
	protected override IEnumerator FireSpecial(Vector3 targetPos) {
		enableSpecial = false; //disable until cooldown finished
		animator.Play("Fire");
		yield return new WaitForSeconds(animator.GetFloat("attackDelay"));
		Fire.Play();
		GameObject newSpecial = (GameObject)Instantiate(Resources.Load("Prefabs/TarSpill", typeof(GameObject)));
		newSpecial.transform.position = new Vector3(transform.position.x, 1, transform.position.z);
		newSpecial.GetComponent<TarSpill>().hasMage = this.hasMage;
		StartCoroutine(SpillScaling(newSpecial));

		StartCoroutine(SpecialCooldown());
	}

	/// <summary>
	/// Grows the spill in x and z each frame until x reaches spillTotal. From 1 with an increment
	/// of 0.5 and a total of 3 that takes 4 frames; a zero or negative increment never ends.
	/// </summary>
	IEnumerator SpillScaling(GameObject spill) {
		float scale = spill.transform.localScale.x;
		while(scale < spillTotal) {
			print("scale up!");
			spill.transform.localScale += new Vector3(spillIncrement, 0, spillIncrement);
			scale = spill.transform.localScale.x;
			yield return 0;
		}

		yield return new WaitForSeconds(5.0f);

		// The spill shrinks to a tenth for a second before being destroyed, and its OnDestroy
		// restores enemy speed.
		spill.transform.localScale = new Vector3(.1f, .1f, .1f);

		yield return new WaitForSeconds(1f);
		Destroy(spill);
	}
}
