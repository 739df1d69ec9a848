using UnityEngine;
using System.Collections;

/// <summary>
/// The wave button: it starts hidden, and each MoveButton slides it to the other place.
/// </summary>
public class SpawnButton : MonoBehaviour {
	public Vector3 hiddenPosition;
	public Vector3 shownPosition;
	public float slideTime = 0.5f;

	private bool shown;
	private bool sliding;

	void Start () {
		transform.position = hiddenPosition;
	}

	/// <summary>
	/// A call while the button slides does nothing, since HidePreWave runs twice for one wave
	/// start. The first step waits a frame, so that second call always finds it sliding.
	/// </summary>
	public IEnumerator MoveButton() {
		if(sliding) {
			yield break;
		}
		sliding = true;
		shown = !shown;

		Vector3 target = shown ? shownPosition : hiddenPosition;
		float speed = Vector3.Distance(transform.position, target) / slideTime;

		do {
			yield return null;
			transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		} while(Vector3.Distance(transform.position, target) > 0);

		sliding = false;
	}
}
