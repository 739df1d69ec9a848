using UnityEngine;

/// <summary>
/// The level's state on the root UICanvas: lives, whether a tower stands, the latest siege shot,
/// and the win.
/// </summary>
public class GameManager : MonoBehaviour {
	public bool noTowers = true;
	public Material[] enchantmentMaterials;
	public int lives;
	public GameObject towerTutorial;
	public GameObject winScreen;

	private ShotFired mostRecentSiegeShot;
	private TestManager testManager;
	private bool hasWon;

	void Start () {
		testManager = GameObject.FindWithTag("TestManager").GetComponent<TestManager>();
	}

	public void AddShotFired(ShotFired shot) {
		mostRecentSiegeShot = shot;
		testManager.LogShotFired(shot);
	}

	public ShotFired GetMostRecentSiegeShot() {
		return mostRecentSiegeShot;
	}

	public void PlayTowerTutorial(GameObject tower) {
		towerTutorial.transform.position = tower.transform.position;
		towerTutorial.SetActive(true);
	}

	public void LoseLife() {
		if(lives > 0) {
			lives--;
		}
	}

	/// <summary>
	/// Spawner calls this every frame after the last wave, so it acts only once. The stars are the
	/// lives left, at most three, and a better earlier score is kept.
	/// </summary>
	public void Win() {
		if(hasWon) {
			return;
		}
		hasWon = true;

		int level = PlayerPrefs.GetInt("SelectedLevel");

		int stars = lives;
		if(stars > 3) {
			stars = 3;
		}
		if(stars > PlayerPrefs.GetInt("StarsForLevel" + level)) {
			PlayerPrefs.SetInt("StarsForLevel" + level, stars);
		}

		// A newly unlocked level makes the overworld map fade to it from the map before it; level 0,
		// unlocked by the tutorial (level -1), has no map before it.
		if(PlayerPrefs.GetInt("UnlockForLevel" + (level + 1)) != 1) {
			PlayerPrefs.SetInt("UnlockForLevel" + (level + 1), 1);
			if(level >= 0) {
				OverWorld.changeMap = true;
			}
		}

		testManager.LogGameStatus("Win");
		testManager.LogData();
		winScreen.SetActive(true);
	}
}
