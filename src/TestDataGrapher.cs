/*
 * Draws a test session's data log as a graph. Start splits the log text on '~' into sections
 * indexed by TrackerType. GraphData runs PrepData on every section, which parses "time:value"
 * tuples into DataPoint objects and widens the shared time and value ranges. It then labels the
 * axes and calls PlotData, which maps each point into a fixed world-space box and draws it with
 * that point's LineRenderer. All parsing has to finish before labelling or plotting, because every
 * category is scaled against the same ranges.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class TestDataGrapher : MonoBehaviour
{
	public TextAsset textfile;
	private string[] dataTypes;

	public GameObject plotPointPrefab;
	public Color plotEventsColor, plotEnemySpawnColor, plotEnemyDeathsColor, plotEnemyCountColor, plotShotsColor, plotShotCountColor, plotTotalDamageColor, plotPurchasesColor, plotGoldReservesColor, plotTotalSpentColor, plotTotalGoldColor;
	/// <summary>
	/// A false flag skips a category entirely, so it adds no points and does not widen the shared
	/// axis ranges.
	/// </summary>
	public bool plotEvents = true, plotEnemySpawn = true, plotEnemyDeaths = true, plotEnemyCount = true, plotShots = true, plotShotCount = true, plotTotalDamage = true, plotPurchases = true, plotGoldReserves = true, plotTotalSpent = true, plotTotalGold = true;
	/// <summary>
	/// The time bounds start at opposite extremes, so the first parsed time sets both. highestValue
	/// starts at 0, so the y axis begins at zero and negative values cannot lower it.
	/// </summary>
	private float lowestTime = float.PositiveInfinity, highestTime = 0, highestValue = 0;
	/// <summary>
	/// The graph area in world units: the origin is at (-8, -5) and the area extends maxXOffset 16
	/// to the right and maxYOffset 8 up, so its top right corner is (8, 3).
	/// </summary>
	private Vector3 zeroPosition = new Vector3(-8, -5, 0);
	private float maxXOffset = 16, maxYOffset = 8;
	public GUIText[] xLabels, yLabels;

	void Start ()
	{
		// Section order follows the order TestManager.WriteDataLog writes them, and each section
		// keeps the line breaks around its '~'.
		dataTypes = textfile.text.Split('~');
		foreach(string x in dataTypes)
		{
			print (x);
		}
		print("State Event in Start: " + dataTypes[0]);
		GraphData();
	}

	private void GraphData()
	{
		List<DataCategory> rubric = new List<DataCategory>();
		print("State Event in GraphData: " + dataTypes[0]);
		// Categories passed true become connected line graphs; those passed false are events,
		// drawn as ticks with text.
		rubric.Add(PrepData(dataTypes[(int)TrackerType.EnemyCount], "Enemy Count", true, plotEnemyCountColor, plotEnemyCount));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.ShotCount], "Shot Count", true, plotShotCountColor, plotShotCount));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.TotalDamage], "Total Damage", true, plotTotalDamageColor, plotTotalDamage));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.GoldReserves], "Gold Reserves", true, plotGoldReservesColor, plotGoldReserves));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.TotalSpent], "Total Spent", true, plotTotalSpentColor, plotTotalSpent));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.TotalGold], "Total Gold", true, plotTotalGoldColor, plotTotalGold));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.StateEvent], "State Events", false, plotEventsColor, plotEvents));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.EnemySpawn], "Enemy Spawn", false, plotEnemySpawnColor, plotEnemySpawn));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.EnemyDeath], "Enemy Death", false, plotEnemyDeathsColor, plotEnemyDeaths));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.Shots], "Shots Fired", false, plotShotsColor, plotShots));
		rubric.Add(PrepData(dataTypes[(int)TrackerType.Purchases], "Purchases", false, plotPurchasesColor, plotPurchases));
		
		// Spreads the labels evenly from lowestTime to highestTime: with 3 labels and times 10 to
		// 50, x = 0, 1 and 2 give 10, 30 and 50.
		for (int x = 0; x < xLabels.Length; x++)
		{
			xLabels[x].text = "" + (lowestTime + (highestTime - lowestTime) * x / (xLabels.Length - 1));
		}
		// Values run from 0 to highestValue: 5 labels with a highest value of 40 read 0, 10, 20,
		// 30 and 40.
		for (int y = 0; y < yLabels.Length; y++)
		{
			yLabels[y].text = "" + highestValue * y / (yLabels.Length - 1);
		}
		
		foreach (DataCategory category in rubric)
		{
			PlotData(category);
		}
	}
	
	/// <summary>
	/// Parses one section into plot point instances, parented under a new holder named after the
	/// legend. Every tuple can update lowestTime and highestTime; only quantifiable tuples can
	/// update highestValue. A category is returned even when skipped, with an empty point list.
	/// </summary>
	private DataCategory PrepData(string data, string legend, bool quantifiable, Color color, bool plot)
	{
		GameObject categoryHolder = new GameObject();
		categoryHolder.name = legend;
		List<GameObject> plotPoints = new List<GameObject>();

		// A section holding only the line breaks written around '~' counts as empty. An empty list
		// leaves at most four characters, for example two CR-LF pairs.
		if (data.Length <= 4 || !plot)
		{
			return new DataCategory(categoryHolder, plotPoints, color, quantifiable);
		}

		print ("Prepping data: " + data);
		string[] dataArray = data.Split('|');
		foreach (string x in dataArray)
		{
			print ("Processing tuple: " + x);
		}
		
		foreach (string tuple in dataArray)
		{
			// Tuples are "time:value" for quantifiable sections and "time:text" for events. Only
			// the first two fields are read, so text after a further ':' is dropped.
			string[] timePair = tuple.Split(':');
			// Each instance of plotPointPrefab must carry DataPoint and LineRenderer components,
			// which this method and PlotData fetch.
			GameObject plotPoint = Instantiate(plotPointPrefab) as GameObject;
			print ("Attempting to parse: " + timePair[0]);
			// Parsing with the invariant format expects '.' decimals and skips the surrounding
			// line breaks as white space.
			float time = float.Parse(timePair[0], CultureInfo.InvariantCulture.NumberFormat);
			if(time > highestTime)
			{
				highestTime = time;
			}
			if(time < lowestTime)
			{
				lowestTime = time;
			}
			if (quantifiable)
			{
				print ("Attempting to parse: " + timePair[1]);
				float value = float.Parse(timePair[1], CultureInfo.InvariantCulture.NumberFormat);
				plotPoint.GetComponent<DataPoint>().SetValues(time, value);
				if(value > highestValue)
				{
					highestValue = value;
				}
			}
			else
			{
				plotPoint.GetComponent<DataPoint>().SetEvent(time, timePair[1]);
			}
			plotPoints.Add(plotPoint);
			// Points stay in file order, which PlotData relies on when it chains each segment from
			// the previous point.
			plotPoint.transform.parent = categoryHolder.transform;
		}


		return new DataCategory(categoryHolder, plotPoints, color, quantifiable);
	}

	/// <summary>
	/// Each point's LineRenderer draws one segment, and a GUIText legend named after the holder is
	/// created in the category color. Empty categories return before any legend is made.
	/// </summary>
	private void PlotData(DataCategory dataCategory)
	{
		if (dataCategory.GetPlotPoints().Count == 0)
		{
			return;
		}

		List<GameObject> plotPoints = dataCategory.GetPlotPoints();
		GUIText legendText = new GameObject().AddComponent<GUIText>();
		legendText.color = dataCategory.GetColor();
		legendText.text = dataCategory.GetCategoryHolder().name;

		float horizontalCenter = 0f, verticalCenter = 0f;
		for (int x = 0; x < plotPoints.Count; x++)
		{
			DataPoint thisPoint = plotPoints[x].GetComponent<DataPoint>();
			LineRenderer line = plotPoints[x].GetComponent<LineRenderer>();
			horizontalCenter += thisPoint.time;
			verticalCenter += thisPoint.value;

			Vector3 lastPoint, nextPoint;

			if (dataCategory.IsQuantifiable())
			{
				if (x > 0)
				{
					DataPoint lastDataPoint = plotPoints[x - 1].GetComponent<DataPoint>();
					// Maps time into 0 to maxXOffset and value into 0 to maxYOffset. With times 10
					// to 50 and a highest value of 40, a point at time 30 with value 20 lands at
					// (-8 + 8, -5 + 4) = (0, -1).
					lastPoint = zeroPosition + new Vector3((lastDataPoint.time - lowestTime) / (highestTime - lowestTime) * maxXOffset, lastDataPoint.value / highestValue * maxYOffset, 0);
				}
				else
				{
					// The first segment starts at the graph origin, the corner for lowestTime and
					// value 0.
					lastPoint = zeroPosition;
				}
				nextPoint = zeroPosition + new Vector3((thisPoint.time - lowestTime) / (highestTime - lowestTime) * maxXOffset, thisPoint.value / highestValue * maxYOffset, 0);
			}
			else
			{
				// An event becomes a vertical tick at its time, from 0.2 to 0.4 of the graph
				// height; with the default box that is y -3.4 to -1.8.
				lastPoint = zeroPosition + new Vector3((thisPoint.time - lowestTime) / (highestTime - lowestTime) * maxXOffset, 0.2f * maxYOffset, 0);
				nextPoint = zeroPosition + new Vector3((thisPoint.time - lowestTime) / (highestTime - lowestTime) * maxXOffset, 0.4f * maxYOffset, 0);

				GUIText eventText = new GameObject().AddComponent<GUIText>();
				eventText.color = legendText.color;
				eventText.text = thisPoint.whatHappened;
				// GUIText is positioned in viewport coordinates (0 to 1), so the tick's lower end
				// is converted through the main camera.
				eventText.transform.position = Camera.main.WorldToViewportPoint(lastPoint);
			}

			line.SetPosition(0, lastPoint);
		    line.SetPosition(1, nextPoint);
			line.SetColors(legendText.color, legendText.color);
		}

		if (dataCategory.IsQuantifiable()) 
		{
			// The legend sits at the mean time and mean value as fractions of their ranges, used
			// directly as viewport coordinates. The vertical fraction is clamped to 0.15–0.85: a
			// mean of 39 out of 40 gives 0.975, which is clamped to 0.85.
			legendText.transform.position = new Vector3((horizontalCenter / plotPoints.Count - lowestTime) / (highestTime - lowestTime), 
                                                         Mathf.Clamp(verticalCenter / plotPoints.Count / highestValue, 0.15f, 0.85f), 0);
		}
		else
		{
			// Event categories get no legend; their ticks carry their own text.
			legendText.enabled = false;
		}
	}
	
	private enum DataDomain {TimeValue, Variable};
	/// <summary>
	/// Bundles one category's holder object, its plot point instances, its color and whether it has
	/// numeric values.
	/// </summary>
	private class DataCategory
	{
		GameObject categoryHolder;
		List<GameObject> plotPoints;
		Color color;
		bool quantifiable;

		public DataCategory(GameObject categoryHolder, List<GameObject> plotPoints, Color color, bool quantifiable = true)
		{
			this.categoryHolder = categoryHolder;
			this.plotPoints = plotPoints;
			this.color = color;
			this.quantifiable = quantifiable;
		}

		public GameObject GetCategoryHolder()
		{
			return categoryHolder;
		}

		public List<GameObject> GetPlotPoints()
		{
			return plotPoints;
		}

		public Color GetColor()
		{
			return color;
		}
		
		public bool IsQuantifiable()
		{
			return quantifiable;
		}
	}

	/// <summary>
	/// Positions of the '~'-separated sections in the data log; this order must stay in step with
	/// TestManager.WriteDataLog.
	/// </summary>
	private enum TrackerType
	{
		StateEvent, EnemySpawn, EnemyDeath, EnemyCount, Shots, ShotCount, TotalDamage, Purchases, GoldReserves, TotalSpent, TotalGold
	};
}
