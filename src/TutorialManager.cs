/*
 * Drives the build tutorial's messages. Start hides the HUD elements. Update polls each frame for
 * the first siege shot from GameManager, the first object tagged "Tower" and the first object
 * tagged "Upgrade". Each Trigger method swaps prompts and messages and sets a flag so that it runs
 * once.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public GameObject[] HUDElements;
	public GameObject bluePrintCollectedMessage, buildPrompt, builtSiegeMessage, shotFiredMessage, upgradePrompt, upgradeBoughtMessage;
	private bool builtSiegeMessageActivated, shotFiredMessageActivated, upgradeBoughtMessageActivated;
	private GameManager gameManager;

	void Start ()
	{
		// The GameManager is found on a root object named UICanvas.
		gameManager = GameObject.Find("/UICanvas").GetComponent<GameManager>();
		SetHUDElementsEnabled(false);
	}
	
	void Update ()
	{
		if (!shotFiredMessageActivated && gameManager.GetMostRecentSiegeShot() != null)
		{
			TriggerShotFiredMessage();
		}

		if (!builtSiegeMessageActivated && GameObject.FindWithTag("Tower") != null)
		{
			TriggerBuiltSiegeWeaponMessage();
		}

		if (!upgradeBoughtMessageActivated && GameObject.FindWithTag("Upgrade") != null)
		{
			TriggerUpgradeBought();
		}
	}

	public void SetHUDElementsEnabled(bool enabled)
	{
		foreach(GameObject element in HUDElements)
		{
			element.SetActive(enabled);
		}
	}

	public void TriggerBluePrintMessage ()
	{
		bluePrintCollectedMessage.SetActive(true);
		SetHUDElementsEnabled(false);
	}

	public void TriggerBuiltSiegeWeaponMessage()
	{
		buildPrompt.SetActive(false);
		builtSiegeMessage.SetActive(true);
		builtSiegeMessageActivated = true;
	}
	
	public void TriggerShotFiredMessage()
	{
		builtSiegeMessage.SetActive(false);
		// TriggerUpgradeBought destroys shotFiredMessage, and Unity's destroyed objects compare
		// equal to null. This check therefore covers a first shot that comes after an upgrade is
		// bought.
		if (shotFiredMessage != null)
		{
			shotFiredMessage.SetActive(true);
		}
		shotFiredMessageActivated = true;
	}
		
	public void TriggerUpgradeBought()
	{
		Destroy(upgradePrompt);
		Destroy(shotFiredMessage);
		upgradeBoughtMessage.SetActive(true);
		upgradeBoughtMessageActivated = true;
		SetHUDElementsEnabled(false);
	}
}
