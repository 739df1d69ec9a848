using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hero: keeps the enemies the towers have hit, each once, as the targets of his special.
/// </summary>
public class Arthur : MonoBehaviour {

	private List<GameObject> markedEnemies = new List<GameObject>();

	public void MarkEnemyForSpecial(GameObject enemy) {
		if(!markedEnemies.Contains(enemy)) {
			markedEnemies.Add(enemy);
		}
	}
}
