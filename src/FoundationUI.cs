using UnityEngine;

/// <summary>
/// The build menu: a clicked foundation opens it, and a build button builds its tower there.
/// </summary>
public class FoundationUI : MonoBehaviour {

	private GameObject foundation;

	public void TowerClicked(GameObject foundation) {
		this.foundation = foundation;
		gameObject.SetActive(true);
	}

	public void BuildTower(GameObject towerPrefab) {
		GameObject tower = (GameObject)Instantiate(towerPrefab, foundation.transform.position, towerPrefab.transform.rotation);
		foundation.SetActive(false);
		GameObject.FindWithTag("TestManager").GetComponent<TestManager>().LogTowerPurchase(tower);
		gameObject.SetActive(false);
	}
}
