/*
 * Base for towers whose special is aimed by dragging from the tower. OnDrag turns the tower toward
 * the pointer's hit point. OnEndDrag calls the subclass's FireSpecial there if the special is
 * ready and no banshee blocks it. SpecialCooldown, started by the subclass, shortens the wait per
 * engineer, shows a shrinking fill sprite and then re-enables the special. A click without a drag
 * opens the upgrade panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public abstract class Tower : MonoBehaviour, IDragHandler, IEndDragHandler {
	public int upgradeSlots;
	public int slotsUsed;

	public GameObject towerDeactivate;

	public AudioSource Fire;
	public AudioSource Reload;

	//***Used by child classes***//
	//default values
	protected bool enableSpecial;
	private float specialTimer;
	public GameObject cooldownSprite;

	public GameObject archer;
	public GameObject mage;
	public GameObject engineer;

	public GameObject arthur;
	/// <summary>
	/// Cleared only at the end of the frame after a drag ends, so a mouse-up in that same frame
	/// still sees true and skips the upgrade panel.
	/// </summary>
	protected bool dragged;

	public int cost;

	public LayerMask mask;

	protected Animator animator;

	public GameObject rangeIndicator;

	private GameObject canvas;
	private GameManager gameManager;

	public GameObject upgradePanel;

	


	private List<GameObject> upgrades;

	//Stat Changes
	[HideInInspector]
	public bool hasMage;
	[HideInInspector]
	public bool inBansheeRange;
	[HideInInspector]
	public int numEngineers;
	[HideInInspector]
	public int numMages;
	[HideInInspector]
	public int numArchers;



	public float specialCooldown = 5;

	// Use this for initialization
	protected virtual void Start () {
		upgrades = new List<GameObject>();
		dragged = false;
		animator = GetComponent<Animator>();

		canvas = GameObject.Find("/UICanvas");
		gameManager = canvas.GetComponent<GameManager>();

		upgradePanel = canvas.transform.Find("UpgradeUI").gameObject;

		arthur = GameObject.FindWithTag("Arthur");



		// In level -1 the tutorial plays only for the first tower, since noTowers is cleared right
		// after.
		int level = PlayerPrefs.GetInt("SelectedLevel");

		if(gameManager.noTowers && level == -1) {
			gameManager.PlayTowerTutorial(gameObject);
		}
		gameManager.noTowers = false;

	}
	
	// Update is called once per frame
	protected virtual void Update () {
	}

	protected IEnumerator SpecialCooldown() {
		specialTimer = specialCooldown;

		// Each engineer multiplies the time by the Engineer factor; for example, 5 seconds with
		// two engineers at 0.8 gives 3.2 seconds.
		for(int i=0; i<numEngineers; i++) {
			specialTimer = specialTimer * engineer.GetComponent<Engineer>().cooldownReductionFactor;
		}
		
		if(specialTimer < 0) {
			specialTimer = 0;
		}
		// The shortened total is kept as the divisor that turns the remaining time into a fill
		// fraction.
		float cooldownTime = specialTimer;
		GameObject cooldown = (GameObject)Instantiate(cooldownSprite);
		Image cooldownImage = cooldown.GetComponent<Image>();
		cooldown.transform.SetParent(canvas.transform);
		cooldown.transform.SetAsFirstSibling();

		//Calculate position of indicator
		Vector2 viewportPos = Camera.main.WorldToViewportPoint(transform.position);
		RectTransform rt = cooldown.GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(0,0);
		rt.anchorMin = (viewportPos);
		rt.anchorMax = (viewportPos);

		Reload.Play();

		// The fill goes from 1 toward 0 over the shortened time; the loop runs until the timer drops
		// below zero, so even a zero cooldown lasts a frame.
		while(specialTimer >= 0) {
			specialTimer -= Time.deltaTime;
			cooldownImage.fillAmount = specialTimer/cooldownTime;
			yield return null;
		}

		Destroy(cooldown);
		enableSpecial = true;
	}

	IEnumerator SetDraggedFalse() {
		yield return new WaitForEndOfFrame();
		dragged = false;
	}
	
	protected abstract IEnumerator FireSpecial(Vector3 targetPos);
	
	public void BansheeSpecial(bool inRange) {
		// A tower with a mage is never blocked. Otherwise being in range sets inBansheeRange,
		// which stops aiming and firing, and shows a half-second marker. Any call with inRange
		// false clears the block.
		if(!hasMage && inRange) {
			GameObject myDeactivateImage = (GameObject)Instantiate(towerDeactivate, transform.position, towerDeactivate.transform.rotation);
			inBansheeRange = true;
			Destroy(myDeactivateImage, .5f);
		} else {
			inBansheeRange = false;
		}
	}

	public virtual void OnEndDrag(PointerEventData eventData) {
		rangeIndicator.SetActive(false);
		RaycastHit rayHit;
		Ray myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Only hits within 10 units on the mask layers count; the world point is taken at the hit
		// distance along the mouse ray.
		if (Physics.Raycast(myRay, out rayHit, 10, mask)) {
			Vector3 targetPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, rayHit.distance));
			// Releasing within 0.3 units of the tower fires nothing, so a short drag acts as a
			// cancel.
			if(Vector3.Distance(targetPos, transform.position) > .3f) {
				if(enableSpecial && !inBansheeRange) {
					StartCoroutine(FireSpecial(targetPos));
					gameManager.AddShotFired(new ShotFired(targetPos, Time.time, gameObject));
				}
			} else {
				rangeIndicator.SetActive(false);
			}
		}

		StartCoroutine(SetDraggedFalse());
	}

	public virtual void OnDrag(PointerEventData eventData) {
		RaycastHit rayHit;
		Ray myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(myRay, out rayHit, 10, mask)) {
			Vector3 targetPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, rayHit.distance));
			if(Vector3.Distance(targetPos, transform.position) > .3f && !inBansheeRange) {
				rangeIndicator.SetActive(true);
				Vector3 rotPos = targetPos - transform.position;
				rotPos.y = 0;

				Quaternion rotation = Quaternion.LookRotation(rotPos);
				transform.rotation = rotation;
				dragged = true;
			} else {
				rangeIndicator.SetActive(false);
			}
		}
	}

	public int GetCost() {
		return cost;
	}

	public virtual void OnMouseUpAsButton() {
		if(!dragged) {

			// Towers without upgrade slots open no panel; the panel is given the number of free
			// slots.
			if(upgradeSlots > 0) {
				UpgradePanel panel= upgradePanel.GetComponent<UpgradePanel>();
				panel.Setup(upgradeSlots-slotsUsed, gameObject);
			}
		}
		
	}

	public void AddUpgrade(GameObject newUpgrade) {
		// Each Mage upgrade appends enchantment material 0 once more to every skinned mesh.
		if(newUpgrade.GetComponent<Upgrade>() is Mage) {
			ApplyEnchantmentVisuals(0);
		}

		upgrades.Add(newUpgrade);
	}

	public void ApplyEnchantmentVisuals(int enchantmentIndex) {
		SkinnedMeshRenderer[] meshs = GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer mesh in meshs) {
			// The array is one slot longer than the current materials, so the enchantment is added
			// after them and none are replaced.
			Material[] newMaterials = new Material[mesh.materials.Length+1];
			for(int i=0;i<mesh.materials.Length;i++) {
				newMaterials[i] = mesh.materials[i];
			}

			newMaterials[newMaterials.Length-1]= gameManager.enchantmentMaterials[enchantmentIndex];
			mesh.materials = newMaterials;
		}
	}

	//Scan through list of upgrades for matches
	//Used for upgrade panel to display if duplicate upgrades exist
	public int NumUpgradeMatches(GameObject newUpgrade) {
		int numMatches = 0;
		foreach(GameObject up in upgrades) {
			// Matches are by object name only.
			if(up.transform.name == newUpgrade.transform.name) {
				numMatches++;
			}
		}

		return numMatches;
	}
}
