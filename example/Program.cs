// The start: one level played through the engine stand-in, the host doing the engine's, the scene's
// and the player's part. What it prints is read off the game's objects.
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		// The logs folder next to the program becomes persistentDataPath; at the end, every
		// printed line ending in .txt is reported as a log written.
		string logs = System.IO.Path.Combine(System.AppContext.BaseDirectory, "logs");
		Directory.CreateDirectory(logs);
		Application.persistentDataPath = logs;
		PlayerPrefs.SetInt("SelectedLevel", 0);

		GameManager manager = Level.Basics(3);
		TowerBallista ballista = Level.BallistaPrefab();
		GameObject knight = Level.EnemyPrefab<Enemy>("Knight", 10);
		Spawner spawner = Level.Spawner(new Vector3[] { new Vector3(-4, 0, 2), new Vector3(0, 0, 2), new Vector3(4, 0, 2) }, knight, 2, 2, 3);
		Foundation foundation = Level.Foundation(Vector3.zero);
		// The label and the button are the spawner's own objects, so the loop reacts only to what
		// the spawner itself shows.
		Text waveLabel = spawner.waveLabel.GetComponent<Text>();
		SpawnButton button = spawner.waveButton.GetComponent<SpawnButton>();

		Host.Frame();
		// A click on the foundation, then the ballista is built through the foundation's
		// FoundationUI, as a player would through its menu.
		Host.Click(foundation.gameObject);
		foundation.foundationUI.GetComponent<FoundationUI>().BuildTower(ballista.gameObject);
		System.Console.WriteLine("Built a ballista on the foundation");

		string label = waveLabel.text;
		int lives = manager.lives;
		System.Console.WriteLine("Wave " + label + ", lives " + lives);
		// Starting at -1 lets the first release go through at once: at time 0, 0 - (-1) = 1 is
		// more than 0.1.
		float lastRelease = -1;
		// Ends on the win screen or after 120 seconds of game time, so a level that is never won
		// still stops.
		while(!manager.winScreen.activeSelf && Time.time < 120) {
			Host.Frame();
			// The button counts as clicked once it is within 0.01 of its shown position; StartWave
			// is called directly, as the click would.
			if(Vector3.Distance(button.transform.position, button.shownPosition) < 0.01f) {
				System.Console.WriteLine("Clicked the wave button");
				spawner.StartWave();
			}
			// Only the first ballista is used; one was built above.
			Tower tower = Host.All<TowerBallista>()[0];
			Enemy nearest = null;
			foreach(Enemy enemy in Host.All<Enemy>()) {
				// Finds the living enemy nearest to the tower by straight-line distance, skipping
				// dead ones.
				if(!enemy.hasDied && (nearest == null || Vector3.Distance(enemy.transform.position, tower.transform.position) < Vector3.Distance(nearest.transform.position, tower.transform.position))) nearest = enemy;
				// Disabling a dead enemy after it is reported makes each kill print only once.
				if(enemy.hasDied && enemy.enabled) {
					enemy.enabled = false;
					System.Console.WriteLine(string.Format("{0:F1}s: the ballista's bolt killed {1}", Time.time, enemy.name));
				}
			}
			// The special is ready when no cooldown is showing.
			if(nearest != null && Host.All<Image>().Count == 0 && Time.time - lastRelease > 0.1f) {
				// Drags from the tower to the nearest enemy; lastRelease keeps releases at least
				// 0.1 seconds apart.
				Level.DragAndRelease(tower, nearest.transform.position);
				lastRelease = Time.time;
			}
			// Prints only on a change, so there is one line per wave change or lost life rather
			// than one per frame.
			if(waveLabel.text != label || manager.lives != lives) {
				label = waveLabel.text;
				lives = manager.lives;
				System.Console.WriteLine(string.Format("{0:F1}s: wave {1}, lives {2}", Time.time, label, lives));
			}
		}
		System.Console.WriteLine(manager.winScreen.activeSelf ? "Level won" : "Level not won");
		// A key that was never set reads as 0.
		System.Console.WriteLine("Stars saved: " + PlayerPrefs.GetInt("StarsForLevel0") + ", next level unlocked: " + PlayerPrefs.GetInt("UnlockForLevel1"));
		foreach(string line in Host.printed) {
			if(line.EndsWith(".txt")) System.Console.WriteLine("Log written: " + line);
		}
		Host.Quit();
	}
}
