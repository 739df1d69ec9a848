/*
 * Passes a click on this foundation to the foundation UI, naming itself as the clicked object.
 */
using UnityEngine;

public class Foundation : MonoBehaviour {

	public GameObject foundationUI;

	void OnMouseUpAsButton() {
		foundationUI.GetComponent<FoundationUI>().TowerClicked(this.gameObject);
	}
}
