/*
 * Plays short levels through the scene host to check the wave flow from start to win. Each wave's
 * single enemy is killed by hand, and the test then checks the win screen, the saved stars and
 * unlock, and the status log. The second test follows one enemy to the goal, where a life is lost.
 * It then drives a second enemy through slow, tar and fire effects to its death and removal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : SceneTest
{
	/// <summary>
	/// The route runs straight from (-4, 0, 2) to (4, 0, 2). The indicator check below expects its
	/// first point as the spawn marker's position.
	/// </summary>
	static readonly Vector3[] path = { new Vector3(-4, 0, 2), new Vector3(4, 0, 2) };

	[Fact]
	public void Waves()
	{
		PlayerPrefs.SetInt("SelectedLevel", 1);
		GameManager manager = Level.Basics(3);
		Spawner spawner = Level.Spawner(path, Level.EnemyPrefab<Enemy>("Knight", 10), 1, 1, 1);
		SpawnButton button = spawner.waveButton.GetComponent<SpawnButton>();
		Host.Frame();
		// Before the first wave, exactly one RectTransform is expected: the marker anchored at the
		// route start's viewport position.
		RectTransform indicator = Assert.Single(Host.All<RectTransform>());
		Assert.Equal((Vector2)Camera.main.WorldToViewportPoint(path[0]), indicator.anchorMin);
		Host.Run(1);
		Assert.Equal(button.hiddenPosition, button.transform.position);

		Object.Instantiate(Level.BallistaPrefab().gameObject);
		for(int wave = 1; wave <= 2; wave++) {
			// A wave is started only after the wave button is back at its shown position.
			RunUntil(() => button.transform.position.Equals(button.shownPosition));
			spawner.StartWave();
			RunUntil(() => Host.All<Enemy>().Count == 1);
			Host.Frame();
			Assert.Equal(wave + "/2", spawner.waveLabel.GetComponent<Text>().text);
			// The marker is expected to be gone once a wave is running.
			Assert.Empty(Host.All<RectTransform>());
			// Ten damage equals the knight's full health, so this kill ends the wave.
			Host.All<Enemy>()[0].TakeDamage(10);
			Host.Run(2);
		}

		Assert.True(manager.winScreen.activeSelf);
		Assert.Equal(3, PlayerPrefs.GetInt("StarsForLevel1"));
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockForLevel2"));
		List<string> status = Field<List<string>>(Host.All<TestManager>()[0], "gameStatus");
		Host.Run(1);
		// Only the text after the first space of each entry is compared; for example "x Wave 1/2"
		// becomes "Wave 1/2".
		Assert.Equal(new[] { "Wave 0/2", "Wave 1/2", "Win" }, status.ConvertAll(s => s.Substring(s.IndexOf(' ') + 1)));
		Assert.Empty(Field<List<GameObject>>(spawner, "enemies"));
	}

	[Fact]
	public void Enemies()
	{
		GameManager manager = Level.Basics(3);
		Spawner spawner = Level.Spawner(path, Level.EnemyPrefab<Enemy>("Knight", 10, 4), 0, 1);
		Object.Instantiate(Level.BallistaPrefab().gameObject);
		RunUntil(() => spawner.waveButton.transform.position.Equals(spawner.waveButton.GetComponent<SpawnButton>().shownPosition));
		spawner.StartWave();
		RunUntil(() => Host.All<Enemy>().Count == 1);
		Enemy walker = Host.All<Enemy>()[0];
		RunUntil(() => !walker);
		// The fast walker reaches the route end, so three lives drop to two.
		Assert.Equal(2, manager.lives);
		Assert.Empty(Field<List<GameObject>>(spawner, "enemies"));

		Enemy burnt = ((GameObject)Object.Instantiate(Level.EnemyPrefab<Enemy>("Knight", 10))).GetComponent<Enemy>();
		burnt.SetSpawner(spawner);
		burnt.SetPath(spawner.paths[0], 1);
		Host.Frame();
		burnt.StatusSlow(0.5f);
		Assert.Equal(0.5f, burnt.GetComponent<NavMeshAgent>().speed);
		burnt.RestoreSpeed();
		Assert.Equal(1, burnt.GetComponent<NavMeshAgent>().speed);
		burnt.StatusFireTar(4);
		Host.Run(1);
		burnt.StopStatusFireTar();
		// One second of StatusFireTar(4) is expected to take 4 health, leaving 10 - 4 = 6.
		Assert.Equal(6, burnt.health);
		burnt.StatusFire(6);
		RunUntil(() => burnt.hasDied);
		Assert.Equal("Death", burnt.GetComponent<Animator>().state);
		// The death state is expected to end with the object destroyed within 1.1 s.
		Host.Run(1.1f);
		Assert.False(burnt);
		Assert.Equal(new[] { "spawn", "spawn", "death" }, AudioSource.playedAtPoint.ConvertAll(c => c.name));
	}
}
