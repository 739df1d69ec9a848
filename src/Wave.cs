using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One wave: its spawn sets run side by side.
/// </summary>
[System.Serializable]
public class Wave {
	public List<SpawnSet> spawnSets;

	public void init() {
		spawnSets = new List<SpawnSet>();
	}
}
