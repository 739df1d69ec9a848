/*
 * Records a play session's events for later study. Each Log method appends a readable "time:
 * description" line to one list and a "time:value" entry to a graphable list. Running totals such
 * as enemyCount and totalSpent are kept, so each entry holds the total after that event. LogData,
 * which also runs on application quit, writes the readable lists to a game log and the graphable
 * lists to a data log that TestDataGrapher reads, and it writes only once per session.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class TestManager : MonoBehaviour
{

	/// <summary>
	/// Each total is written into its tracking list right after it changes, giving a step series
	/// over time.
	/// </summary>
	private int enemyCount = 0, shotCount = 0, totalSpent = 0, totalGold = 0; 
	private float totalDamage = 0f;
	/// <summary>
	/// Readable lines, written to the game log.
	/// </summary>
	private List<string> gameStatus = new List<string>();
	private List<string> enemyPresence = new List<string>();
	private List<string> damageChanges = new List<string>();
	private List<string> goldChanges = new List<string>();
	private List<string> cumulativeGold = new List<string>();

	/// <summary>
	/// Graphable entries, one list per data log section. Entries must not contain '|' or '~', which
	/// delimit them in the file.
	/// </summary>
	private List<string> stateBasedEvents = new List<string>();
	private List<string> enemySpawned = new List<string>();
	private List<string> enemyKilled = new List<string>();
	private List<string> enemyCountTracking = new List<string>();
	private List<string> shotTracking = new List<string>();
	private List<string> shotCountTracking = new List<string>();
	private List<string> totalDamageTracking = new List<string>();
	private List<string> purchasesTracking = new List<string>();
	private List<string> goldTracking = new List<string>();
	private List<string> totalSpentTracking = new List<string>();
	private List<string> totalGoldTracking = new List<string>();
	
	/// <summary>
	/// Set after the first write, so the quit handler does not write a second time; anything logged
	/// after that first write is not saved.
	/// </summary>
	private bool logged = false;
	/// <summary>
	/// Unity appends "(Clone)" to the names of instantiated copies. It is stripped so copies of one
	/// prefab share a name, and readable lines add the instance ID to tell them apart.
	/// </summary>
	private string clone = "(Clone)", sessionName;

	void Start ()
	{
		// ':' and '/' would break the file path, so they are replaced; the result goes into both
		// log file names.
		string dateTime = System.DateTime.Now.ToString().Replace(":", "-").Replace("/", "-");
		// Names the level by converting the stored SelectedLevel preference to
		// Constants.LevelAlias.
		string level = ((Constants.LevelAlias)PlayerPrefs.GetInt("SelectedLevel")).ToString();
		sessionName = dateTime + " on " + level + " level";
	}
	
	/// <summary>
	/// The time for the graphable lists, with the '.' decimal point TestDataGrapher parses in any
	/// locale.
	/// </summary>
	private string GraphTime()
	{
		return Time.time.ToString(CultureInfo.InvariantCulture);
	}

	public void LogGameStatus(string statusChange)
	{
		// Readable lines format Time.time with the current culture; only the graphable entry needs
		// GraphTime's invariant form.
		gameStatus.Add(Time.time + ": " + statusChange);
		stateBasedEvents.Add(GraphTime() + ":" + statusChange);
	}
	
	public void LogEnemySpawned(GameObject enemy, int lane)
	{
		enemyPresence.Add(Time.time + ": " + enemy.name.Replace(clone, string.Empty) + enemy.GetInstanceID() + " Spawned");
		enemyCount++;
		enemySpawned.Add(GraphTime() + ":" + enemy.name.Replace(clone, string.Empty) + "spawned");
		// Each spawn or kill records the new live count, so the enemy count graph steps up on
		// spawns and down on kills.
		enemyCountTracking.Add(GraphTime() + ":" + enemyCount);
	}
	
	public void LogEnemyKilled(GameObject enemy)
	{
		enemyPresence.Add(Time.time + ": " + enemy.name.Replace(clone, string.Empty) + enemy.GetInstanceID() + " Killed");
		enemyCount--;
		enemyKilled.Add(GraphTime() + ":" + enemy.name.Replace(clone, string.Empty) + "killed");
		enemyCountTracking.Add(GraphTime() + ":" + enemyCount);
	}

	public void LogShotFired(ShotFired shot)
	{
		damageChanges.Add(Time.time + ": " + shot.firedBy.name.Replace(clone, string.Empty) + shot.firedBy.GetInstanceID() + " fired at " + shot.location);
		shotCount++;
		shotTracking.Add(GraphTime() + ":" + shot.firedBy.name.Replace(clone, string.Empty) + "fired");
		shotCountTracking.Add(GraphTime() + ":" + shotCount);
	}

	public void LogDamageDealt(float damage, GameObject source, GameObject target)
	{
		damageChanges.Add(Time.time + ": " + source.name.Replace(clone, string.Empty) + source.GetInstanceID() + "-" + damage + " damage->" 
		                  + target.name.Replace(clone, string.Empty) + target.GetInstanceID());
		totalDamage += damage;
		// totalDamage is a float, so it is written with the invariant culture to keep the '.'
		// decimal separator the grapher parses.
		totalDamageTracking.Add(GraphTime() + ":" + totalDamage.ToString(CultureInfo.InvariantCulture));
	}

	public void LogFireDamage(float fireDamage, GameObject victim)
	{
		damageChanges.Add(Time.time + ": fire damage-" + fireDamage + " damage->" 
		                  + victim.name.Replace(clone, string.Empty) + victim.GetInstanceID());
		// Fire damage adds to the same total as direct hits, so the damage graph combines both.
		totalDamage += fireDamage;
		totalDamageTracking.Add(GraphTime() + ":" + totalDamage.ToString(CultureInfo.InvariantCulture));
	}

	public void LogTowerPurchase(GameObject tower)
	{
		goldChanges.Add(Time.time + ": " + tower.name.Replace(clone, string.Empty) + tower.GetInstanceID() + "built at " 
		                + tower.transform.position.ToString());
		// The tower must carry a Tower component; its cost is added to the running spend.
		totalSpent += tower.GetComponent<Tower>().cost;
		totalSpentTracking.Add(GraphTime() + ":" + totalSpent);
		purchasesTracking.Add(GraphTime() + ":" + tower.name.Replace(clone, string.Empty) + "bought");
	}

	public void LogUpgradePurchase(GameObject upgrade, GameObject tower)
	{
		goldChanges.Add(Time.time + ": " + upgrade.name.Replace(clone, string.Empty) + upgrade.GetInstanceID() + "bought for " 
		                + tower.name.Replace(clone, string.Empty) + tower.GetInstanceID());
		// An upgrade must carry an Upgrade component in the same way.
		totalSpent += upgrade.GetComponent<Upgrade>().cost;
		totalSpentTracking.Add(GraphTime() + ":" + totalSpent);
		purchasesTracking.Add(GraphTime() + ":" + upgrade.name.Replace(clone, string.Empty) + "bought");
	}

	public void LogGoldReserves(int gold)
	{
		goldChanges.Add(Time.time + ": Player gold = " + gold + "g");
		goldTracking.Add(GraphTime() + ":" + gold);
		// Only positive reserves are added, and each call adds the whole reported reserve, not the
		// change. Reports of 100 and then 150 give a totalGold of 250.
		if (gold > 0)
		{
			totalGold += gold;
		}
		// A cumulative point is written on every report, even when gold is zero or negative and
		// the total does not change.
		LogCumulativeGold();
	}

	private void LogCumulativeGold()
	{
		cumulativeGold.Add(Time.time + ": Total gold = " + totalGold + "g");
		totalGoldTracking.Add(GraphTime() + ":" + totalGold);
	}
	
	void OnApplicationQuit ()
	{
		LogData();
	}

	/// <summary>
	/// Writes both files on the first call only, the game log before the data log.
	/// </summary>
	public void LogData()
	{
		if (!logged)
		{
			WriteGameLog();
			WriteDataLog();
			logged = true;
		}
	}

	private void WriteEvents(List<string> actions, StreamWriter stream)
	{
		foreach (string action in actions)
		{
			stream.WriteLine(action);
		}
		
	}

	/// <summary>
	/// Joins a list into one '|'-separated line: "1.5:3" and "2:4" give "1.5:3|2:4". An empty list
	/// writes an empty line, which the grapher reads as an empty section.
	/// </summary>
	private void WriteGraphableData(List<string> data, StreamWriter stream)
	{
		string line = string.Empty;
		for (int x = 0; x < data.Count; x ++)
		{
			line += data[x];
			if(x != data.Count - 1)
			{
				line += '|';
			}
		}
		stream.WriteLine(line);
	}

	private void WriteGameLog()
	{
		// Files go under Application.persistentDataPath. Opening with append set adds to an
		// existing file of the same name instead of replacing it.
		string path = Application.persistentDataPath + "/GameLog at " + sessionName + ".txt";
		StreamWriter sw = new StreamWriter(path, true);
		
		sw.WriteLine("***********Play Session at " + sessionName + "**********");
		
		sw.WriteLine("+++++Changes in Game State+++++");
		WriteEvents(gameStatus, sw);
		sw.WriteLine("-------------------------------");
		
		sw.WriteLine("+++++Enemy Presence+++++");
		sw.WriteLine("Coming Soon!");
		sw.WriteLine("------------------------");

		sw.WriteLine("+++++Shots and Damage Dealt+++++");
		WriteEvents(damageChanges, sw);
		sw.WriteLine("---------------------");
		
		sw.WriteLine("+++++Purchases Made+++++");
		WriteEvents(goldChanges, sw);
		sw.WriteLine("------------------------");
		
		sw.WriteLine("+++++Total Gold Accumulated+++++");
		WriteEvents(cumulativeGold, sw);
		sw.WriteLine("--------------------------------");

		sw.Close();
		print (path);
	}

	private void WriteDataLog()
	{
		string path = Application.persistentDataPath + "/DataLog" + sessionName + ".txt";
		StreamWriter sw = new StreamWriter(path, true);
		
		// Sections are separated by lines holding only '~', in the order TestDataGrapher's
		// TrackerType expects, with no separator after the last one.
		WriteGraphableData(stateBasedEvents, sw);
		sw.WriteLine("~");
		WriteGraphableData(enemySpawned, sw);
		sw.WriteLine("~");
		WriteGraphableData(enemyKilled, sw);
		sw.WriteLine("~");
		WriteGraphableData(enemyCountTracking, sw);
		sw.WriteLine("~");
		WriteGraphableData(shotTracking, sw);
		sw.WriteLine("~");
		WriteGraphableData(shotCountTracking, sw);
		sw.WriteLine("~");
		WriteGraphableData(totalDamageTracking, sw);
		sw.WriteLine("~");
		WriteGraphableData(purchasesTracking, sw);
		sw.WriteLine("~");
		WriteGraphableData(goldTracking, sw);
		sw.WriteLine("~");
		WriteGraphableData(totalSpentTracking, sw);
		sw.WriteLine("~");
		WriteGraphableData(totalGoldTracking, sw);
		
		sw.Close();
		print (path);
	}
}
