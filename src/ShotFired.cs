/*
 * Holds one shot for TestManager.LogShotFired: the target location, the time and the object that
 * fired it.
 */
using UnityEngine;

public class ShotFired
{
	public Vector3 location;
	public float time;
	public GameObject firedBy;

	public ShotFired(Vector3 location, float time, GameObject firedBy)
	{
		this.location = location;
		this.time = time;
		this.firedBy = firedBy;
	}
}
