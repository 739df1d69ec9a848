using UnityEngine;

/// <summary>
/// One plotted entry of a data log: a time with a value, or a time with an event.
/// </summary>
public class DataPoint : MonoBehaviour {
	public float time;
	public float value;
	public string whatHappened;

	public void SetValues(float time, float value) {
		this.time = time;
		this.value = value;
	}

	public void SetEvent(float time, string whatHappened) {
		this.time = time;
		this.whatHappened = whatHappened;
	}
}
