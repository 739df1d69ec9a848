/*
 * Runs the wave sequence. Between waves it shows path indicators and the start button. Once the
 * player starts a wave, it runs one coroutine per spawn set, each placing enemies on its path
 * after per-enemy delays. Update uses numSpawnSetsLeft and the live enemies list, which enemies
 * update through AddEnemy and RemoveEnemy, to tell when a wave is over. It reports a win once no
 * waves remain. The Editor methods grow the serialized path, wave and prefab lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Spawner : MonoBehaviour {

	[SerializeField]
 	public List<Path> paths;

 	public GameObject waveLabel;
 	private Text waveLabelText;
 	public GameObject waveButton;

	public List<Wave> waves;
 	private GameManager manager;

 	private int currentWave;
 	private int numSpawnSetsLeft;
 	private bool preWave;
 	private bool buttonDown;
 	private bool startWave;

 	private List<GameObject> enemies;

[SerializeField]
 	public List<GameObject> prefabs;
 	public string[] prefabNames;

 	public TestManager testManager;

 	private List<GameObject> indicators;
 	[SerializeField]
 	private GameObject indicatorPrefab;

 	// Use this for initialization
 	void Awake () {
 		manager = GameObject.Find("/UICanvas").GetComponent<GameManager>();
 		waveLabelText = waveLabel.GetComponent<Text>();
 		waveLabelText.text = "0/" + waves.Count ;
 		preWave = false;
 		startWave = false;
 		buttonDown = false;

 		// -1 means no wave has run yet, so the first wave prepared is index 0 and the label starts
 		// at 0/count.
 		currentWave = -1;
 		numSpawnSetsLeft = 0;
 		enemies = new List<GameObject>();
 		indicators = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () {
	 	// A wave counts as finished only when every spawn set coroutine has ended and the enemies
	 	// list is empty.
	 	if(numSpawnSetsLeft == 0 && enemies.Count == 0) {
	 		if(currentWave+1 < waves.Count) {
	 			// preWave and buttonDown stop the indicators and button movement from restarting
	 			// every frame; DelayNextWave clears both five seconds after the wave is started.
	 			if(!preWave) {		
	 				preWave = true;
	 				ShowPreWave();
	 			}
	 				// The button is held back while manager.noTowers is set; Tower.Start clears
	 				// that flag when a tower appears.
	 				if(!manager.noTowers && !buttonDown) {
	 					buttonDown = true;
	 					StartCoroutine(waveButton.GetComponent<SpawnButton>().MoveButton());
	 				}

	 				// startWave is set by StartWave and consumed here, so the wave itself begins
	 				// on the next Update.
	 				if(startWave) {
	 					HidePreWave();
	 					NextWave();
	 					startWave = false;
	 				}
	 		}
	 		else {
	 			manager.Win();
	 		}
	 	}
	}

	public void StartWave() {
		if(this.gameObject.activeInHierarchy) {
			GetComponent<AudioSource>().Play();
			startWave = true;
			HidePreWave();
		}
	}

	//Shows an indicator at the start of each path used by the next wave
	private void ShowPreWave() {
		int index = currentWave + 1;

		foreach(SpawnSet spawnSet in waves[index].spawnSets) {
			GameObject indicator = (GameObject) Instantiate(indicatorPrefab);
			indicators.Add(indicator);

			indicator.transform.SetParent(GameObject.Find("UICanvas").transform);
			indicator.transform.SetAsFirstSibling();

			//Calculate position of indicator
			Vector3 posIndicated = paths[spawnSet.pathIndex].indicator.GetVector();
			RectTransform rt = indicator.GetComponent<RectTransform>();
			Vector2 viewportPos = Camera.main.WorldToViewportPoint(posIndicated);
			rt.anchorMin = viewportPos;
			rt.anchorMax = viewportPos;
			rt.offsetMin = new Vector2(0, 0);
			rt.offsetMax = new Vector2(58, 58);
			rt.anchoredPosition = new Vector2(0,0);
		}
	}

	private void HidePreWave() {
		StartCoroutine(waveButton.GetComponent<SpawnButton>().MoveButton());

		foreach(GameObject i in indicators) {
			Destroy(i);
		}

		indicators = new List<GameObject>();
		StartCoroutine(DelayNextWave());

	}

	private IEnumerator DelayNextWave() {
		yield return new WaitForSeconds(5f);
		preWave = false;
		buttonDown = false;
	}

	//Starts the next wave
	private void NextWave() {
		currentWave++;
		// Set before the coroutines start so Update sees the wave as running; each SpawnSet
		// coroutine decrements it after its last enemy appears.
		numSpawnSetsLeft = waves[currentWave].spawnSets.Count;
 		waveLabelText.text = (currentWave+1) + "/" + waves.Count ;
		testManager.LogGameStatus("Wave " + currentWave + "/" + waves.Count);
		foreach(SpawnSet spawnSet in waves[currentWave].spawnSets) {
			StartCoroutine(SpawnSet(spawnSet));
		}
	}

	private IEnumerator SpawnSet(SpawnSet thisSet) {
		foreach(SpawnSetEntity thisEnemy in thisSet.entities) {
			
			// Each delay counts from the previous spawn in the same set, so delays add up, while
			// separate sets run side by side.
			yield return new WaitForSeconds(thisEnemy.spawnDelay);
			GameObject newEnemy = (GameObject) Instantiate(prefabs[thisEnemy.selection]);

			Enemy newEnemyScript = newEnemy.GetComponent<Enemy>();

			Path thisPath = paths[thisSet.pathIndex];
			newEnemyScript.SetPath(thisPath, 1);

			Vector3 firstNode = thisPath.list[0].GetVector();
			// The agent is switched off while the enemy is moved to the first node and switched on
			// again there, so the move is not tied to its old position.
			newEnemy.GetComponent<NavMeshAgent>().enabled = false;
			newEnemy.transform.position = firstNode;
			newEnemy.GetComponent<NavMeshAgent>().enabled = true;

			// A path needs at least two nodes, because node 1 sets the enemy's initial facing.
			Vector3 nextNode = thisPath.list[1].GetVector();
			newEnemy.transform.LookAt(nextNode);
			newEnemyScript.SetSpawner(this.gameObject.GetComponent<Spawner>());
			newEnemyScript.SetManager(manager);

			enemies.Add(newEnemy);
			testManager.LogEnemySpawned(newEnemy, thisSet.pathIndex);
		}

		numSpawnSetsLeft--;
	}

 	//Methods for EnemyObject.
 	public void AddEnemy(GameObject enemy) {
 		enemies.Add(enemy);
 	}

 	public void RemoveEnemy(GameObject enemy) {
 		enemies.Remove(enemy);
 	}

 	//Methods for the editor to make new paths and setting up enemy waves.
 	public void EditorNewPath() {
 		Path newPath = new Path();

 		newPath.init();

 		paths.Add(newPath);
 	}

 	public void EditorNewPathNode(int i) {
 		PathNode newNode = new PathNode();

 		paths[i].list.Add(newNode);
 	}

 	public void SetNames() {
 		// Rebuilds the names in prefab order, so prefabNames[i] matches prefabs[i], the index that
 		// selection uses at spawn time.
 		prefabNames = new string[prefabs.Count];
 		for(int i=0; i<prefabs.Count; i++) {
 			prefabNames[i] = prefabs[i].transform.name;
 		}
 	}

 	public void EditorNewWave() {
 		Wave newWave = new Wave();

 		newWave.init();

 		waves.Add(newWave);
 	}

 	public void EditorNewSet(int i) {
 		SpawnSet newSpawnSet = new SpawnSet();

 		newSpawnSet.init();

 		waves[i].spawnSets.Add(newSpawnSet);
 	}

 	public void EditorNewEnemyType() {
 		GameObject newEn = new GameObject();
 		prefabs.Add(newEn);
 	}

 	public void EditorNewEnemy(int i, int j) {
 		SpawnSetEntity newEnemy = new SpawnSetEntity();

 		newEnemy.init(prefabNames);

 		waves[i].spawnSets[j].entities.Add(newEnemy);
 	}

 	public void EditorSetEnemy(int i, int j, int k, int select) {
 		waves[i].spawnSets[j].entities[k].selection = select;
 	}
}
