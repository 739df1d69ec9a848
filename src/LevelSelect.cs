/*
 * Runs a level-select screen where Arthur walks between spawn points with a NavMeshAgent. The
 * selected level is stored in the SelectedLevel preference, and a negative value is the screen
 * before level 0, where Arthur is hidden. Level n uses entry n+1 of cameraLocations and the
 * picture, title and description arrays, because entry 0 belongs to the negative selection.
 * MoveRight and MoveLeft change the selection and raise changeMap. Update then steers Arthur every
 * frame and shows the status screen and level camera once he arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour {

	private const int NUM_LEVELS = 3;
	private const int NUM_STARS = 3;

	public GameObject[] arthurSpawnPoints;
	public GameObject[] enemyPositions;
	public GameObject[] cameraLocations;
	public GameObject cleared;
	public GameObject Arthur;
	public GameObject statusScreen;
	public Camera mainCamera;
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject locked;
	public GameObject comingLater;
	public GameObject LevelPicture;
	public GameObject Title;
	public GameObject starBox;
	public string[] levelTitles;
	public GameObject[] Stars;
	public Texture[] levelSelectors;
	public TextAsset[] descriptions;
	public GameObject levelDescription;
	public GameObject play;

	private int selectedLevel;
	private int unlockedLevels;
	private bool changeMap;
	private bool moveLeft;
	/// <summary>
	/// Set outside this class. When it is true at Start and Menu.lastLevel is false, the screen
	/// steps right once by itself and the flag is cleared.
	/// </summary>
	public static bool next;

	private NavMeshAgent agent;
	private RawImage raw;
	private Transform target;

	void Start () {


		// Resets time to normal speed in case the previous scene changed it.
		Time.timeScale = 1;

		// GetInt returns 0 when the key is missing, so on a first launch level 0 is selected.
		selectedLevel = PlayerPrefs.GetInt("SelectedLevel");

		agent = Arthur.GetComponent<NavMeshAgent>();
		changeMap = false;


		// unlockedLevels ends up one more than the highest i whose UnlockForLevel key is 1. With
		// levels 0 and 1 unlocked it becomes 2, and if none are unlocked it stays 0.
		for(int i = 0; i < NUM_LEVELS; i++)
		{
			if(PlayerPrefs.GetInt("UnlockForLevel" + i) == 1)
			{
				unlockedLevels = i+1;
				print("Levels Unlocked: " + unlockedLevels);
			}

		}

		raw = LevelPicture.GetComponent<RawImage>();


		setStatScreen(selectedLevel);

		if(selectedLevel < 0)
		{
			Arthur.SetActive(false);
			mainCamera.transform.position = cameraLocations[0].transform.position;
		}

		else
		{
			enemyPositions[selectedLevel].SetActive(true);
			Arthur.SetActive(true);
			Arthur.transform.position = arthurSpawnPoints[selectedLevel].transform.position;
			mainCamera.transform.position = cameraLocations[selectedLevel + 1].transform.position;
		}


		if(next && !Menu.lastLevel)
		{
			next = false;
			MoveRight();
		}
	}


	// Update is called once per frame
	void Update () {

		// While moving, the destination is set again each frame. The camera stays at the overview
		// location and the status screen stays hidden until Arthur is within 0.25 units.
		if (changeMap && !moveLeft) 
		{
			target = arthurSpawnPoints[selectedLevel].GetComponent<Transform>();
			agent.SetDestination(target.position);

			if (Vector3.Distance(Arthur.transform.position, target.transform.position) < 0.25) 
			{
				
				// Stops the walking sound that MoveRight or MoveLeft started.
				Arthur.GetComponent<AudioSource>().Stop();

				setStatScreen (selectedLevel);
				enemyPositions [selectedLevel].SetActive (true);
				mainCamera.transform.position = cameraLocations [selectedLevel + 1].transform.position;
		
				Arthur.transform.LookAt (enemyPositions [selectedLevel].transform.position);
		
				changeMap = false;
			} 
			else 
			{
				mainCamera.transform.position = cameraLocations [0].transform.position;
				statusScreen.SetActive (false);
		
			}

		} 
		else if (changeMap && moveLeft) 
		{

			// Moving left onto the negative selection needs no walk, so the status screen and
			// overview camera are shown at once and the move ends.
			if(selectedLevel >= 0) 
			{

				target = arthurSpawnPoints[selectedLevel].GetComponent<Transform>();
				agent.SetDestination(target.position);

				if (Vector3.Distance(Arthur.transform.position, target.transform.position) < 0.25) 
				{

					Arthur.GetComponent<AudioSource>().Stop();	

					setStatScreen (selectedLevel);
					enemyPositions [selectedLevel].SetActive (true);
					mainCamera.transform.position = cameraLocations [selectedLevel + 1].transform.position;

					Arthur.transform.LookAt (enemyPositions [selectedLevel].transform.position);

					changeMap = false;
				} 
				else 
				{
					mainCamera.transform.position = cameraLocations [0].transform.position;
					statusScreen.SetActive (false);

				}



			}
			else{
				statusScreen.SetActive(true);
				mainCamera.transform.position = cameraLocations [0].transform.position;
				setStatScreen(selectedLevel);
				changeMap = false;
			}

			print(selectedLevel);
		}

	}

	public void selectLevel(int level)
	{
		PlayerPrefs.SetInt("SelectedLevel" , level);
		// The value is read back from the preference, so the field always matches what is stored.
		selectedLevel = PlayerPrefs.GetInt("SelectedLevel");
	}
	
	public void setStatScreen(int level)
	{

		statusScreen.SetActive(true);

		// The negative selection shows as locked, with the right arrow disabled, until at least
		// one level is unlocked. It never shows the left arrow or stars.
		if(level < 0 && unlockedLevels < 1)
		{
			starBox.SetActive(false);
			locked.SetActive(true);
			cleared.SetActive(false);
			rightButton.GetComponent<Button>().interactable = false;
			leftButton.SetActive(false);


		}

		else if(level < 0 && unlockedLevels >= 1)
		{
			starBox.SetActive(false);
			locked.SetActive(false);
			cleared.SetActive(true);
			rightButton.GetComponent<Button>().interactable = true;
			leftButton.SetActive(false);
		}

		else if(level >= 0 && PlayerPrefs.GetInt("UnlockForLevel" + (level+1)) == 0)
		{

			starBox.SetActive(true);
			locked.SetActive(true);
			cleared.SetActive(false);
			leftButton.SetActive(true);
			rightButton.GetComponent<Button>().interactable = false;
		}

		else if(level >= 0 && PlayerPrefs.GetInt("UnlockForLevel" + (level+1)) == 1)
		{
			starBox.SetActive(true);
			locked.SetActive(false);
			cleared.SetActive(true);
			leftButton.SetActive(true);
			rightButton.GetComponent<Button>().interactable = true;

		}

		// Level 2 is treated as the last level. It reads entry 3 of the art arrays, as the other
		// branch would, but also disables the right arrow, shows the coming-later notice and sets
		// Menu.lastLevel.
		if(level == 2)
		{
			raw.texture   = levelSelectors[3];
			Title.GetComponent<Text>().text = levelTitles[3];
			levelDescription.GetComponent<Text>().text = descriptions[3].ToString();
			rightButton.GetComponent<Button>().interactable = false;
			comingLater.SetActive(true);
			
			Menu.lastLevel = true;
		}
		else
		{
			// For the negative selection of -1 this reads entry 0.
			raw.texture   = levelSelectors[level+1];
			Title.GetComponent<Text>().text = levelTitles[level+1];
			levelDescription.GetComponent<Text>().text = descriptions[level+1].ToString();
			comingLater.SetActive(false);

			Menu.lastLevel = false;
		}

		setStars(level);
	}
	
	public void setStars(int level)
	{
		if(level >= 0)
		{
			// The first numStars stars are lit and the rest are hidden. A value of 2 lights stars
			// 0 and 1, a missing key lights none, and any value of 3 or more lights all three.
			int numStars = PlayerPrefs.GetInt("StarsForLevel" + level);
			
			for(int i = 0; i < NUM_STARS; i++)
			{
				if(i < numStars)
				{
					Stars[i].SetActive(true);
				}
				
				else
				{
					Stars[i].SetActive(false);
				}
			}
		}
		else
		{
			starBox.SetActive(false);
		}
	}
	

	public void MoveRight()
	{
		// The locked overlay that setStatScreen sets up decides whether stepping right is allowed.
		if(!locked.activeSelf)
		{
			selectLevel(selectedLevel+1);

			// Stepping from the negative selection onto level 0 shows Arthur and level 0's enemies
			// directly, with no walking sound. Later steps play the walking sound and hide the
			// previous level's enemies.
			if(selectedLevel == 0)
			{
				enemyPositions[selectedLevel].SetActive (true);
				Arthur.SetActive(true);
			}

			else if(selectedLevel > 0)
			{
				Arthur.GetComponent<AudioSource>().Play();
				enemyPositions[selectedLevel-1].SetActive(false);
			}

			// Plays this object's clip as a one-shot at its position.
			AudioSource.PlayClipAtPoint(GetComponent<AudioSource>().clip, transform.position);

			changeMap = true;
			moveLeft = false;

		}




	}

	public void MoveLeft()
	{
		// Stepping left has no lock check. Going from level 0 to -1 hides Arthur and level 0's
		// enemies.
		selectLevel(selectedLevel-1);

		if(selectedLevel < 0)
		{
			Arthur.SetActive(false);
			enemyPositions[0].SetActive(false);
		}

		else
		{
			Arthur.GetComponent<AudioSource>().Play();
			enemyPositions[selectedLevel + 1].SetActive(false);
		}

		AudioSource.PlayClipAtPoint(GetComponent<AudioSource>().clip, transform.position);

		changeMap = true;
		moveLeft = true;

	}



}
