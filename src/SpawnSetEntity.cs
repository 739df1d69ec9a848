using UnityEngine;

/// <summary>
/// One enemy of a spawn set: selection indexes Spawner.prefabs, whose names are kept for the
/// editor, and spawnDelay is the wait after the previous enemy of the set.
/// </summary>
[System.Serializable]
public class SpawnSetEntity {
	public float spawnDelay;
	public int selection;
	public string[] names;

	public void init(string[] names) {
		this.names = names;
	}
}
