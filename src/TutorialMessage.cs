/*
 * One message in a tutorial chain: a click shows nextMessage, or restores the HUD when the chain
 * ends, then activates its unlocked items and hides itself.
 */
using UnityEngine;

public class TutorialMessage : MonoBehaviour
{
	public GameObject nextMessage;
	public GameObject skipButton;
	public GameObject[] itemsUnlockedByMessage;
	private TutorialManager tutorialManager;

	void Start ()
	{
		tutorialManager = GameObject.FindWithTag("TutorialManager").GetComponent<TutorialManager>();

		if (nextMessage == null)
		{
			skipButton.SetActive(false);
		}
	}

	void OnMouseUp()
	{
		if (nextMessage != null)
		{
			nextMessage.SetActive(true);
		}
		else
		{
			tutorialManager.SetHUDElementsEnabled(true);
		}
		
		foreach(GameObject item in itemsUnlockedByMessage)
		{
			item.SetActive(true);
		}

		gameObject.SetActive(false);
	}
	
}
