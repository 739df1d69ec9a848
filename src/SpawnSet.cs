using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemies spawned one after another on the path at pathIndex.
/// </summary>
[System.Serializable]
public class SpawnSet {
	public int pathIndex;
	public List<SpawnSetEntity> entities;

	public void init() {
		entities = new List<SpawnSetEntity>();
	}
}
