/*
 * Setup gives the panel a tower and a number of free slots, shows the panel and fills the three
 * count labels. Each Buy method then spawns the chosen prefab as a child of the tower, updates the
 * tower's counters and logs the purchase with the TestManager, until the free slots run out. The
 * labels are recounted from the tower after every purchase.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buys archers, mages and engineers into a tower's free slots and shows how many it has of each.
/// </summary>
public class UpgradePanel : MonoBehaviour {
	public Text archerCount;
	public Text mageCount;
	public Text engineerCount;

	private int freeSlots;
	private GameObject tower;

	/// <summary>
	/// Must run before any Buy method, since tower stays null until then. freeSlots is the panel's
	/// own count and is kept apart from the tower's slotsUsed.
	/// </summary>
	public void Setup(int freeSlots, GameObject tower) {
		this.freeSlots = freeSlots;
		this.tower = tower;
		gameObject.SetActive(true);
		ShowCounts();
	}

	public void BuyArcher() {
		Buy(tower.GetComponent<Tower>().archer);
	}

	public void BuyMage() {
		Buy(tower.GetComponent<Tower>().mage);
	}

	public void BuyEngineer() {
		Buy(tower.GetComponent<Tower>().engineer);
	}

	/// <summary>
	/// The copy keeps the prefab's name, since NumUpgradeMatches counts upgrades by name.
	/// </summary>
	private void Buy(GameObject upgradePrefab) {
		// With no free slots left, nothing is spawned, counted or logged.
		if(freeSlots <= 0) {
			return;
		}

		Tower towerScript = tower.GetComponent<Tower>();
		GameObject upgrade = (GameObject)Instantiate(upgradePrefab, tower.transform.position, upgradePrefab.transform.rotation);
		upgrade.transform.SetParent(tower.transform);
		upgrade.name = upgradePrefab.name;

		towerScript.AddUpgrade(upgrade);
		towerScript.slotsUsed++;
		// The prefab reference picks the counter, so any prefab other than the mage or the
		// engineer is counted as an archer.
		if(upgradePrefab == towerScript.mage) {
			towerScript.numMages++;
			towerScript.hasMage = true;
		} else if(upgradePrefab == towerScript.engineer) {
			towerScript.numEngineers++;
		} else {
			towerScript.numArchers++;
		}

		GameObject.FindWithTag("TestManager").GetComponent<TestManager>().LogUpgradePurchase(upgrade, tower);
		// Example: after Setup(2, tower), two purchases go through and a third returns at the
		// check above.
		freeSlots--;
		ShowCounts();
	}

	private void ShowCounts() {
		Tower towerScript = tower.GetComponent<Tower>();
		archerCount.text = towerScript.NumUpgradeMatches(towerScript.archer).ToString();
		mageCount.text = towerScript.NumUpgradeMatches(towerScript.mage).ToString();
		engineerCount.text = towerScript.NumUpgradeMatches(towerScript.engineer).ToString();
	}
}
