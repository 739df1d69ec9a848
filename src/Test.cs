/*
 * Runs a level-select screen whose counts and star numbers come from inspector arrays.
 * levelSelected goes from 0, the Tutorial entry, to 3. Spawn points and enemy groups are indexed
 * by levelSelected - 1, while cameraLocations, the stats arrays and the level pictures use
 * levelSelected directly. The arrow handlers change the selection and raise changeMap. Update then
 * refreshes the stats, walks Arthur to the spawn point and shows the status screen once he
 * arrives. playLevel adds a play, a win and two stars to the first locked level and unlocks it.
 */
using UnityEngine; 
using UnityEngine.UI;

public class Test : MonoBehaviour {
	
	public GameObject numberOfPlays;
	public GameObject numberOfWins;
	public GameObject numberOfWaves;
	public GameObject[] arthurSpawnPoints;
	public GameObject[] enemyPositions;
	public GameObject[] cameraLocations;
	public GameObject cleared;
	public GameObject levelTitle;
	public GameObject Arthur;
	public GameObject statusScreen;
	public Camera mainCamera;
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject locked;
	public GameObject comingLater;
	public GameObject LevelPicture;
	public int[] waveNumbers;
	public int[] numberPlays;
	public int[] numberWins;
	public int[] starNumbers;
	public GameObject[] Stars;
	public Texture[] levelSelectors;

	static public bool removeEnemyTokens = false;

	private string[] levelAlias = {"Tutorial" , "Farm" , "Quarry" , "Forest"};
	private const int totalLevels = 4;
	private int levelSelected;
	/// <summary>
	/// Holds the index of the first level shown as locked. Because it is static, it keeps its value
	/// across scene loads within a session.
	/// </summary>
	private static int levelsUnlocked;
	private bool changeMap;
	private Transform currentCamera;

	private NavMeshAgent agent;
	private Transform target;
	private RawImage rawImage;





	void Start () {

		agent = Arthur.GetComponent<NavMeshAgent> ();
		rawImage = LevelPicture.GetComponent<RawImage>();

		// levelSelected is still 0 here, so the Tutorial stats are shown and the left arrow is
		// hidden.
		if(levelSelected == 0) {
			leftButton.SetActive(false);
			changeStatScreen(0);
		}

	}

	

	// Update is called once per frame
	void Update ()
	{
			            
		if (changeMap) 
		{
			changeStatScreen(levelSelected);

			if (levelSelected > 0){

				// Hides every enemy group. Only the selected one is turned back on when Arthur
				// arrives.
				for (int i = 1; i < totalLevels; i++) {
					enemyPositions[i - 1].SetActive (false);
				}

				target = arthurSpawnPoints[levelSelected - 1].GetComponent<Transform>();
				agent.SetDestination(target.position);
							

				// Arrival means being within 0.25 units. Until then the camera stays at the first
				// location and the status screen stays hidden.
				if (Vector3.Distance(Arthur.transform.position, target.transform.position) < 0.25) {
						statusScreen.SetActive (true);
						mainCamera.transform.position = cameraLocations [levelSelected].transform.position;
						// Level 3 shows the coming-later notice in place of the lock, and Arthur
						// does not turn towards an enemy group.
						if(levelSelected == 3) {
							locked.SetActive (false);
							comingLater.SetActive (true);
						}
						else{
							comingLater.SetActive(false);
							Arthur.transform.LookAt (enemyPositions [levelSelected - 1].GetComponent<Transform> ());
						}

							
						setStatuesActive (levelSelected);
						changeMap = false;
				
	
					} else {
						mainCamera.transform.position = cameraLocations [0].transform.position;
						statusScreen.SetActive (false);
						
					}

				} 
	
				else 
				{
					// Level 0 hides Arthur and the first enemy group and goes straight back to the
					// first camera location.
					Arthur.SetActive (false);
					enemyPositions[0].SetActive(false);
					leftButton.SetActive(false);
					changeMap = false;
					mainCamera.transform.position = cameraLocations [0].transform.position;
				}
		}
	}

	public void moveleft()
	{
		// Selection stops at 0. Arriving at level 2 shows the right arrow again.
		if (levelSelected > 0)
		{
			levelSelected--;
		}

		if (levelSelected == 2){
			rightButton.SetActive(true);
		}



		changeMap = true;
	}
	
	public void moveRight()
	{
		// Moving right stops at the last level and also at levelsUnlocked, so the first locked
		// level can be viewed but nothing past it. With levelsUnlocked at 1, the selection goes
		// from 0 to 1 and then stops.
		if (levelSelected < totalLevels-1 && levelsUnlocked != levelSelected)
		{
			levelSelected++;
		}
		// Entering level 1 moves Arthur to the first spawn point at once, so the walk starts from
		// there.
		if(levelSelected == 1)
		{
			leftButton.SetActive(true);
			Arthur.SetActive(true);
			Arthur.transform.position = arthurSpawnPoints[0].transform.position;

			Arthur.transform.LookAt (enemyPositions [levelSelected - 1].GetComponent<Transform> ());

		}

		changeMap = true;
	}

	public void MuteButton()
	{
		AudioListener.volume = 0;
	}

	public void BackToMenu()
	{

		changeMap = true;
	}

	public void UnlockAllLevels()
	{
		// At 4, no level index equals levelsUnlocked, so none shows as locked and only the last
		// level limits moving right.
		levelsUnlocked = totalLevels;
	}

	public void playLevel()
	{
		// This acts on the first locked level, not on the selected one. With levelsUnlocked at 1,
		// level 1 gets a play, a win and 2 stars, and levelsUnlocked becomes 2.
		if (levelsUnlocked < totalLevels)
		{
			numberWins[levelsUnlocked]++;
			numberPlays[levelsUnlocked]++;
			starNumbers[levelsUnlocked] = 2;
			levelsUnlocked++;
			locked.SetActive(false);
		}
	}


	public void setStatuesActive(int levelChosen) {
		
		
		if(levelChosen != 0){
			enemyPositions[levelChosen-1].SetActive(true);
		}
		else{
			Arthur.SetActive(false);		
		}
	}

	public void setStars(int levelChosen) {
		
		
		// Values 0, 1 and 2 light that many stars, and any other value lights all three.
		if(starNumbers[levelChosen] == 0)
		{
			Stars[0].SetActive(false);
			Stars[1].SetActive(false);
			Stars[2].SetActive(false);
		}
		else if(starNumbers[levelChosen] == 1)
		{
			Stars[0].SetActive(true);
			Stars[1].SetActive(false);
			Stars[2].SetActive(false);
		}
		else if(starNumbers[levelChosen] == 2)
		{
			Stars[0].SetActive(true);
			Stars[1].SetActive(true);
			Stars[2].SetActive(false);
		}
		else
		{
			Stars[0].SetActive(true);
			Stars[1].SetActive(true);
			Stars[2].SetActive(true);
		}
		
	}

	public void changeStatScreen(int levelChosen) {
		
		if (numberWins[levelChosen] > 0) {
			cleared.SetActive (true);
		} else {
			cleared.SetActive (false);

		}

		// Only the level at index levelsUnlocked shows as locked, and the levels below it show as
		// open.
		if(levelsUnlocked == levelChosen)
		{
			locked.SetActive(true);
			print(levelsUnlocked);
		}
		else
		{
			locked.SetActive(false);
		}

		rawImage.texture = levelSelectors[levelChosen];

		// Stars use the levelSelected field, not levelChosen. In the calls made here the two are
		// equal.
		setStars (levelSelected);

		numberOfPlays.GetComponent<Text> ().text = numberPlays [levelChosen].ToString ();
		numberOfWins.GetComponent<Text> ().text = numberWins [levelChosen].ToString ();
		numberOfWaves.GetComponent<Text> ().text = waveNumbers [levelChosen].ToString ();
		levelTitle.GetComponent<Text> ().text = levelAlias [levelChosen];

	}


}
