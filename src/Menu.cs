using UnityEngine;

public class Menu : MonoBehaviour {

	public static bool lastLevel;

	/// <summary>
	/// Back to the menu scene, where LevelSelect moves on one level unless the last was reached.
	/// </summary>
	public void NextLevel() {
		if(!lastLevel) {
			LevelSelect.next = true;
		}
		Application.LoadLevel("SceneMainMenu");
	}
}
