/*
 * Checks the spawner's editing helpers, the saving of wins, the two log files a play session
 * writes, and the graph built from the data log. Session plays a fixed timeline of one-second
 * frames through the log manager. The log and graph tests then check the exact times and values
 * that timeline produces. Log files are found in Application.persistentDataPath by their name
 * prefixes "DataLog" and "GameLog".
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SessionTests : SceneTest
{
	static readonly Vector3[] path = { new Vector3(-4, 0, 2), new Vector3(4, 0, 2) };

	[Fact]
	public void WaveEditing()
	{
		Level.Basics(3);
		GameObject fatty = Level.EnemyPrefab<Enemy>("Fatty", 1);
		Spawner s = Level.Spawner(path, Level.EnemyPrefab<Enemy>("Knight", 1), 0);
		s.prefabs.Add(fatty);
		s.EditorNewEnemyType();
		s.SetNames();
		s.EditorNewPath();
		foreach(float z in new float[] { -3, 3 }) {
			s.EditorNewPathNode(1);
			// ^1 is the newly added node, so path 1 runs (0, 0, -3) then (0, 0, 3).
			s.paths[1].list[^1].point = new Vector3(0, 0, z);
		}
		s.EditorNewWave();
		s.EditorNewSet(0);
		s.EditorNewSet(0);
		// The second spawn set of wave 0 uses path 1.
		s.waves[0].spawnSets[1].pathIndex = 1;
		s.EditorNewEnemy(0, 0);
		s.EditorNewEnemy(0, 1);
		// Sets enemy 0 of set 1 to the prefab at index 1, which is the Fatty.
		s.EditorSetEnemy(0, 1, 0, 1);
		// The name list mirrors the prefabs, including the blank one added by EditorNewEnemyType.
		Assert.Equal(new[] { "Knight", "Fatty", "New Game Object" }, s.waves[0].spawnSets[1].entities[0].names);

		s.StartWave();
		RunUntil(() => Host.All<Enemy>().Count == 2);
		// The Knight must appear at path 0's start, and the Fatty at path 1's first node.
		Assert.Equal(new[] { "Knight(Clone) " + path[0], "Fatty(Clone) " + new Vector3(0, 0, -3) }, Host.All<Enemy>().Select(e => e.name + " " + e.transform.position));
	}

	[Fact]
	public void Win()
	{
		// With SelectedLevel -1, a win is expected to unlock level 0 without setting changeMap.
		PlayerPrefs.SetInt("SelectedLevel", -1);
		Level.Basics(3);
		Level.Spawner(path, Level.EnemyPrefab<Enemy>("Knight", 1), 0);
		Host.Run(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockForLevel0"));
		Assert.False(OverWorld.changeMap);
		Application.LoadLevel("Level1");
		PlayerPrefs.SetInt("SelectedLevel", 1);
		PlayerPrefs.SetInt("StarsForLevel1", 2);
		// Starting from 2 stored stars, winning with 1 life keeps 2 stars, while 5 lives raise
		// them to 3. changeMap is set only in the first case.
		foreach(int lives in new[] { 1, 5 }) {
			GameManager manager = Level.Basics(lives);
			Level.Spawner(path, Level.EnemyPrefab<Enemy>("Knight", 1), 0);
			Host.Run(0.1f);
			Assert.True(manager.winScreen.activeSelf);
			Assert.Equal(lives == 1 ? 2 : 3, PlayerPrefs.GetInt("StarsForLevel1"));
			Assert.Equal(1, PlayerPrefs.GetInt("UnlockForLevel2"));
			Assert.Equal(lives == 1, OverWorld.changeMap);
			Assert.Single(Field<List<string>>(Host.All<TestManager>()[0], "gameStatus"));
			OverWorld.changeMap = false;
			Application.LoadLevel("Level2");
		}
		// Three wins are logged in total: one for the run at -1, then one for each pass of the
		// lives loop.
		Assert.Equal(3, Directory.GetFiles(Application.persistentDataPath, "GameLog*").Sum(f => File.ReadAllLines(f).Count(l => l.EndsWith(": Win"))));
	}

	// A session on level 1: a wave with one knight, spawned at 1 s, killed at 2 s, gold 8, won at 3 s.
	static void Session()
	{
		PlayerPrefs.SetInt("SelectedLevel", 1);
		Level.Basics(3);
		TestManager log = Host.All<TestManager>()[0];
		GameObject knight = new GameObject("Knight(Clone)");
		Host.Frame(1);
		log.LogGameStatus("Wave 0/1");
		log.LogEnemySpawned(knight, 0);
		Host.Frame(1);
		log.LogEnemyKilled(knight);
		log.LogGoldReserves(8);
		Host.Frame(1);
		log.LogGameStatus("Win");
		log.LogData();
	}

	[Fact]
	public void PlaySessionLogs()
	{
		Session();
		Host.Quit();
		string[] files = Directory.GetFiles(Application.persistentDataPath).Select(System.IO.Path.GetFileName).OrderBy(f => f).ToArray();
		Assert.Equal(2, files.Length);
		Assert.All(files, f => Assert.EndsWith(" on Quarry level.txt", f));
		// Sections are separated by "~" lines. The first holds status events at 1 s and 3 s, then
		// spawns, kills and enemy counts (1 at 1 s, 0 at 2 s). Gold 8 at 2 s appears in two
		// sections, and the empty sections are series with no entries.
		Assert.Equal("1:Wave 0/1|3:Win\n~\n1:Knightspawned\n~\n2:Knightkilled\n~\n1:1|2:0\n~\n\n~\n\n~\n\n~\n\n~\n2:8\n~\n\n~\n2:8\n",
			File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, files[0])));
		string game = File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, files[1]));
		Assert.StartsWith("GameLog at ", files[1]);
		// Only one "Play Session" heading is expected in the game log.
		Assert.Single(game.Split("Play Session")[1..]);
		Assert.Contains("1: Wave 0/1\n3: Win\n", game);
		Assert.Contains("2: Player gold = 8g", game);
		Assert.Contains("2: Total gold = 8g", game);
	}

	[Fact]
	public void DataLogKeepsDecimalPointsInACommaLocale()
	{
		// A clone of the invariant culture with "," as decimal separator stands in for a comma
		// locale and is set as the current culture.
		CultureInfo before = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		Level.Basics(3);
		Host.Frame(1.5f);
		TestManager log = Host.All<TestManager>()[0];
		log.LogDamageDealt(2.5f, new GameObject("Ballista"), new GameObject("Knight"));
		log.LogData();
		CultureInfo.CurrentCulture = before;
		// The data log must still write 1.5 s and 2.5 damage with decimal points.
		Assert.Contains("1.5:2.5", File.ReadAllText(Directory.GetFiles(Application.persistentDataPath, "DataLog*")[0]));
	}

	static TestDataGrapher Grapher(bool plotDeaths)
	{
		string log = File.ReadAllText(Directory.GetFiles(Application.persistentDataPath, "DataLog*")[0]);
		return Level.Add<TestDataGrapher>("Grapher", g => {
			g.textfile = new TextAsset(log);
			g.plotPointPrefab = Level.Asset("Point", typeof(DataPoint), typeof(LineRenderer));
			// Three labels per axis receive the scale values.
			g.xLabels = new[] { Level.Add<GUIText>("X0"), Level.Add<GUIText>("X1"), Level.Add<GUIText>("X2") };
			g.yLabels = new[] { Level.Add<GUIText>("Y0"), Level.Add<GUIText>("Y1"), Level.Add<GUIText>("Y2") };
			g.plotEnemyDeaths = plotDeaths;
			g.plotEnemyCountColor = Color.red;
		});
	}

	static Vector3[] Lines(string series)
	{
		// Flattens each child LineRenderer of a series into its start and end points.
		return GameObject.Find(series).GetComponentsInChildren<LineRenderer>().SelectMany(l => new[] { l.GetPosition(0), l.GetPosition(1) }).ToArray();
	}

	[Fact]
	public void Graph()
	{
		Session();
		TestDataGrapher g = Grapher(true);
		Host.Frame();
		Assert.Equal(8, Host.All<LineRenderer>().Count);
		// The session times 1, 2 and 3 s map to x = -8, 0 and 8, and y = -5 is the bottom. The
		// enemy count rises at 1 s and falls back at the kill at 2 s.
		Assert.Equal(new[] { new Vector3(-8, -5, 0), new Vector3(-8, -4, 0), new Vector3(-8, -4, 0), new Vector3(0, -5, 0) }, Lines("Enemy Count"));
		// Gold 8 at 2 s reaches y = 3, the top, which matches the labels 0, 4 and 8 checked in the
		// next test.
		Assert.Equal(new[] { new Vector3(-8, -5, 0), new Vector3(0, 3, 0) }, Lines("Gold Reserves"));
		Assert.Equal(new[] { new Vector3(-8, -3.4f, 0), new Vector3(-8, -1.8f, 0), new Vector3(8, -3.4f, 0), new Vector3(8, -1.8f, 0) }, Lines("State Events"));
		List<GUIText> texts = Host.All<GUIText>();
		GUIText legend = texts.Single(t => t.text == "Enemy Count");
		Assert.Equal(Color.red, legend.color);
		Assert.Equal(new Vector3(0.25f, 0.15f, 0), legend.transform.position);
		Assert.False(texts.Single(t => t.text == "State Events").enabled);
		Assert.Equal(new[] { "1", "2", "3" }, g.xLabels.Select(t => t.text));
		// The first six GUITexts are the axis labels; after them come the legends and the event
		// captions.
		Assert.Equal(new[] { "Enemy Count", "Gold Reserves", "Total Gold", "State Events", "Wave 0/1", "Win\n", "Enemy Spawn", "Knightspawned\n", "Enemy Death", "Knightkilled\n" }, texts.Skip(6).Select(t => t.text));
	}

	[Fact]
	public void GraphSkipsEmptyOrOffSeriesAndLabelsValues()
	{
		Session();
		TestDataGrapher g = Grapher(false);
		Host.Frame();
		Assert.Empty(Lines("Enemy Death"));
		Assert.Empty(Lines("Shot Count"));
		Assert.DoesNotContain(Host.All<GUIText>(), t => t.text is "Enemy Death" or "Knightkilled\n" or "Shot Count");
		Assert.Equal(new[] { "0", "4", "8" }, g.yLabels.Select(t => t.text));
	}
}
