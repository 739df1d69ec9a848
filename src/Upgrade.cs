using UnityEngine;

/// <summary>
/// A unit bought into a tower's upgrade slot.
/// </summary>
public class Upgrade : MonoBehaviour {
	public int cost;
}
