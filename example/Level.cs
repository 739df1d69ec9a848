// The scene's part, which the engine's scene files would hold: the objects of one level with their
// fields set as the inspector would. No game logic: the scripts in src/ do the work.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Level
{
	public const int AimLayer = 8;

	/// <summary>A scene object as a scene load makes it: built inactive, set up, then activated.</summary>
	public static T Add<T>(string name, System.Action<T> setup = null, string tag = "Untagged") where T : Component
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.SetActive(false);
		T component = go.AddComponent<T>();
		if(setup != null) setup(component);
		go.SetActive(true);
		return component;
	}

	public static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		child.transform.localPosition = Vector3.zero;
		child.SetActive(active);
		return child;
	}

	/// <summary>A prefab with these components on it.</summary>
	public static GameObject Asset(string name, params System.Type[] components)
	{
		GameObject go = Host.Prefab(name);
		foreach(System.Type type in components) go.AddComponent(type);
		return go;
	}

	/// <summary>Sets a private [SerializeField] field as the inspector would.</summary>
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	public static AudioClip Clip(string name, float length = 1)
	{
		return new AudioClip { name = name, length = length };
	}

	/// <summary>
	/// What every level holds: a camera tagged MainCamera looking down on a ground collider on the
	/// aiming layer, UICanvas with GameManager and its child UpgradeUI, a TestManager, Arthur and the
	/// background music.
	/// </summary>
	public static GameManager Basics(int lives)
	{
		Add<Camera>("Main Camera", c => {
			c.transform.position = new Vector3(0, 8, 0);
			c.transform.rotation = Quaternion.Euler(90, 0, 0);
		}, "MainCamera");
		Add<BoxCollider>("Ground", c => {
			c.gameObject.layer = AimLayer;
			c.size = new Vector3(40, 0.1f, 40);
		});
		Add<TestManager>("TestManager", null, "TestManager");
		Add<Arthur>("Arthur", null, "Arthur");
		Add<BackgroundMusic>("BackgroundMusic", m => {
			m.spawnSounds = new AudioClip[] { Clip("spawn") };
			m.deathSounds = new AudioClip[] { Clip("mounted death 1"), Clip("mounted death 2"), Clip("death") };
		}, "BackgroundMusic");
		return Add<GameManager>("UICanvas", g => {
			g.lives = lives;
			g.enchantmentMaterials = new Material[] { new Material { name = "enchantment" } };
			g.winScreen = Child(g.gameObject, "WinScreen", false);
			g.towerTutorial = Child(g.gameObject, "TowerTutorial", false);
			UpgradePanel panel = Child(g.gameObject, "UpgradeUI", false).AddComponent<UpgradePanel>();
			panel.archerCount = Child(panel.gameObject, "Archers").AddComponent<Text>();
			panel.mageCount = Child(panel.gameObject, "Mages").AddComponent<Text>();
			panel.engineerCount = Child(panel.gameObject, "Engineers").AddComponent<Text>();
		});
	}

	public static GameObject EnemyPrefab<T>(string name, float health, float speed = 1) where T : Enemy
	{
		GameObject prefab = Asset(name, typeof(T), typeof(Animator), typeof(CapsuleCollider));
		prefab.tag = "Enemy";
		prefab.AddComponent<NavMeshAgent>().speed = speed;
		prefab.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		prefab.GetComponent<T>().health = health;
		prefab.GetComponent<T>().maxHealth = health;
		return prefab;
	}

	/// <summary>What every tower prefab holds: sounds, cooldown and banshee images, range indicator, upgrades.</summary>
	public static T TowerPrefab<T>(string name) where T : Tower
	{
		GameObject prefab = Asset(name, typeof(Animator), typeof(BoxCollider), typeof(SkinnedMeshRenderer));
		prefab.tag = "Tower";
		prefab.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		T tower = prefab.AddComponent<T>();
		tower.Fire = prefab.AddComponent<AudioSource>();
		tower.Reload = prefab.AddComponent<AudioSource>();
		tower.mask = 1 << AimLayer;
		tower.upgradeSlots = 3;
		tower.cost = 100;
		tower.specialCooldown = 2;
		tower.cooldownSprite = Asset("Cooldown", typeof(Image), typeof(RectTransform));
		tower.towerDeactivate = Asset("TowerDeactivate");
		tower.rangeIndicator = Child(prefab, "RangeIndicator", false);
		tower.archer = Asset("Archer", typeof(Upgrade));
		tower.mage = Asset("Mage", typeof(Mage));
		tower.engineer = Asset("Engineer", typeof(Engineer));
		tower.engineer.GetComponent<Engineer>().cooldownReductionFactor = 0.8f;
		foreach(GameObject upgrade in new GameObject[] { tower.archer, tower.mage, tower.engineer }) upgrade.tag = "Upgrade";
		return tower;
	}

	public static TowerBallista BallistaPrefab()
	{
		TowerBallista ballista = TowerPrefab<TowerBallista>("Ballista");
		Child(ballista.gameObject, "Arrow");
		ballista.specialRange = 8;
		GameObject bolt = Asset("Bolt", typeof(BallistaSpecial), typeof(BoxCollider));
		bolt.GetComponent<BoxCollider>().isTrigger = true;
		BallistaSpecial special = bolt.GetComponent<BallistaSpecial>();
		special.damage = 10;
		special.speed = 20;
		special.impact = Asset("Impact");
		special.flameEffect = Child(bolt, "Flames", false);
		ballista.specialPrefab = bolt;
		return ballista;
	}

	/// <summary>A spawner whose path and waves are made with its own editor methods, as a designer would.</summary>
	public static Spawner Spawner(Vector3[] path, GameObject enemyPrefab, float spawnDelay, params int[] enemiesPerWave)
	{
		SpawnButton button = Add<SpawnButton>("WaveButton", b => {
			b.hiddenPosition = new Vector3(0, -100, 0);
			b.shownPosition = new Vector3(0, 0, 0);
		});
		return Add<Spawner>("Spawner", s => {
			s.gameObject.AddComponent<AudioSource>();
			s.waveLabel = Add<Text>("WaveLabel").gameObject;
			s.waveButton = button.gameObject;
			s.testManager = GameObject.FindWithTag("TestManager").GetComponent<TestManager>();
			Set(s, "indicatorPrefab", Asset("Indicator", typeof(RectTransform)));
			s.paths = new List<Path>();
			s.waves = new List<Wave>();
			s.prefabs = new List<GameObject> { enemyPrefab };
			s.SetNames();
			s.EditorNewPath();
			foreach(Vector3 point in path) {
				s.EditorNewPathNode(0);
				s.paths[0].list[s.paths[0].list.Count - 1].point = point;
			}
			s.paths[0].indicator.point = path[0];
			for(int w = 0; w < enemiesPerWave.Length; w++) {
				s.EditorNewWave();
				s.EditorNewSet(w);
				for(int e = 0; e < enemiesPerWave[w]; e++) {
					s.EditorNewEnemy(w, 0);
					s.waves[w].spawnSets[0].entities[e].spawnDelay = spawnDelay;
				}
			}
		});
	}

	/// <summary>A foundation whose build menu (inactive until clicked) builds the towers it is offered.</summary>
	public static Foundation Foundation(Vector3 position)
	{
		FoundationUI menu = Add<FoundationUI>("FoundationUI");
		menu.gameObject.SetActive(false);
		return Add<Foundation>("Foundation", f => {
			f.transform.position = position;
			f.gameObject.AddComponent<BoxCollider>();
			f.foundationUI = menu.gameObject;
		});
	}

	/// <summary>The player drags a tower toward a point on the ground.</summary>
	public static void Drag(Tower tower, Vector3 target)
	{
		Vector3 view = Camera.main.WorldToViewportPoint(target);
		Input.mousePosition = new Vector3(view.x * Screen.width, view.y * Screen.height, 0);
		tower.OnDrag(new UnityEngine.EventSystems.PointerEventData());
	}

	/// <summary>The player drags a tower toward a point on the ground and lets go there.</summary>
	public static void DragAndRelease(Tower tower, Vector3 target)
	{
		Drag(tower, target);
		tower.OnEndDrag(new UnityEngine.EventSystems.PointerEventData());
	}
}
