/*
 * A serializable holder for one point, which GetVector returns unchanged.
 */
using UnityEngine;

[System.Serializable]
public class PathNode {
	public Vector3 point;

	public Vector3 GetVector() {
		return point;
	}
}
