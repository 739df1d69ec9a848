using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A route for enemies: list holds its nodes in walking order, the first being the spawn point;
/// indicator is where the pre-wave indicator points.
/// </summary>
[System.Serializable]
public class Path {
	public List<PathNode> list;
	public PathNode indicator;

	public void init() {
		list = new List<PathNode>();
		indicator = new PathNode();
	}
}
