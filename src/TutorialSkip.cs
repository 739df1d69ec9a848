/*
 * A skip button. Pressing it shows the pressed sprite, which a coroutine reverts after
 * timeOutDuration seconds. Releasing it hides every listed message, restores the HUD, activates
 * the unlocked items and deactivates the button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialSkip : MonoBehaviour
{
	public GameObject[] messages;
	public GameObject[] itemsUnlockedByMessage;
	private TutorialManager tutorialManager;
	public Sprite unpressedSprite, depressedSprite;
	private float timeOutDuration = 1.5f;
	

	void Awake()
	{
		tutorialManager = GameObject.FindWithTag("TutorialManager").GetComponent<TutorialManager>();
	}

	void OnMouseDown()
	{
		GetComponent<SpriteRenderer>().sprite = depressedSprite;
		StartCoroutine(TimeOutPress());
	}

	IEnumerator TimeOutPress ()
	{
		yield return new WaitForSeconds(timeOutDuration);
		GetComponent<SpriteRenderer>().sprite = unpressedSprite;
	}


	void OnMouseUp()
	{
		foreach(GameObject message in messages)
		{
			message.SetActive(false);
		}
		tutorialManager.SetHUDElementsEnabled(true);

		foreach (GameObject item in itemsUnlockedByMessage)
		{
			item.SetActive(true);
		}
		tutorialManager.SetHUDElementsEnabled(true);

		// Deactivating the object stops its coroutines, so a release within 1.5 seconds leaves the
		// pressed sprite in place.
		gameObject.SetActive(false);
	}
}
