/*
 * Spins the object every frame about its own forward axis, at spinRate degrees per second scaled
 * by frame time.
 */
using UnityEngine;

public class PassiveSpin : MonoBehaviour {
	public float spinRate = 45;
	
	void Update ()
	{
		transform.rotation = transform.rotation * Quaternion.Euler(Vector3.forward * spinRate * Time.deltaTime);
	}

	void OnTriggerEnter(Collider other)
	{
	}
	
	private void EnableFoundations()
	{
	}
	
	private void InitiateDialogue()
	{
	}
}
