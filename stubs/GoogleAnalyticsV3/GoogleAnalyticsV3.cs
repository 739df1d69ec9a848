// Stand-in for GoogleAnalyticsV3, the outside analytics plug-in that Encyclopaedia logs to: it prints
// the screen's name and sends nothing.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {

	public void LogScreen(string title) {
		print("Analytics screen: " + title);
	}
}
