/*
 * Builds menu, map, encyclopaedia, audio, tutorial and decoration scripts in bare scenes and
 * checks what they show. Scene fills every public Object field of a script with generated objects
 * named after the field. Show then reduces a set of objects to one string of the active ones, in
 * order. Each assertion therefore reads as a list of the names, texts or pictures on screen,
 * followed by extra markers such as " >" for a usable arrow. Progress is seeded through
 * PlayerPrefs keys before a script is built, because the scripts read it when they start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
	/// <summary>
	/// Every object made by O and every Scene host gets all of these components. This lets Show and
	/// the tests read Text, RawImage or Button from any object without null checks.
	/// </summary>
	static System.Type[] parts = { typeof(Text), typeof(RawImage), typeof(Button), typeof(AudioSource), typeof(NavMeshAgent), typeof(SpriteRenderer) };

	/// <summary>
	/// Creates a named object at the given position, sets it active or inactive, and adds every
	/// component type from parts.
	/// </summary>
	static GameObject O(string name, bool on = true, Vector3 at = default)
	{
		GameObject g = new GameObject(name);
		g.SetActive(on);
		g.transform.position = at;
		foreach(System.Type t in parts) g.AddComponent(t);
		return g;
	}

	// A scene script whose fields hold objects named after them; arrays hold four, inactive at (5i, y).
	static T Scene<T>(System.Action<T> setup = null, bool on = true) where T : MonoBehaviour => Level.Add<T>(typeof(T).Name, s => {
		foreach(System.Type t in parts) s.gameObject.AddComponent(t);
		foreach(FieldInfo f in typeof(T).GetFields()) {
			// e is the element type for arrays and the field type itself otherwise, so both cases
			// share one path below.
			System.Type t = f.FieldType, e = t.GetElementType() ?? t;
			bool made = e.IsSubclassOf(typeof(Object));
			// Fields that are neither arrays nor Object types are skipped. An array of non-Object
			// type is still assigned, but with four default elements, because the fill loop only
			// runs when made is true.
			if(!t.IsArray && !made) continue;
			System.Array a = System.Array.CreateInstance(e, t.IsArray ? 4 : 1);
			for(int i = 0; i < a.Length && made; i++) {
				string n = f.Name + (t.IsArray ? "" + i : "");
				// GameObjects come from O. Array elements are always inactive and sit at x = 5i,
				// with y equal to the field name's length. For example, element 2 of "Stars" sits
				// at (10, 5, 0).
				Object o = e == typeof(GameObject) ? O(n, on && !t.IsArray, new Vector3(5 * i, f.Name.Length))
					: e.IsSubclassOf(typeof(Component)) ? new GameObject(n).AddComponent(e)
					: (Object)System.Activator.CreateInstance(e, e == typeof(TextAsset) ? new object[] { n } : null);
				o.name = n;
				a.SetValue(o, i);
			}
			// Single fields receive element 0 of a one-slot array.
			f.SetValue(s, t.IsArray ? a : a.GetValue(0));
		}
		// The setup callback runs last, so it can overwrite the generated values.
		setup?.Invoke(s);
	});

	// Of each active object: its text, else its picture, else its name.
	static string Show(params IEnumerable<GameObject>[] gs) => string.Concat(gs.SelectMany(g => g).Where(g => g.activeInHierarchy).Select(g => " " + new[] { g.GetComponent<Text>().text, g.GetComponent<RawImage>().texture?.name, g.name }.First(n => n?.Length > 0)));
	/// <summary>
	/// Runs a move and then advances frames until the script's private changeMap flag clears, which
	/// is when a map transition has finished.
	/// </summary>
	static void Go(MonoBehaviour m, System.Action move) { move(); RunUntil(() => !Field<bool>(m, "changeMap")); }

	static LevelSelect Select() => Scene<LevelSelect>(s => s.levelTitles = new[] { "Tutorial", "Farm", "Quarry", "Forest" });
	/// <summary>
	/// The stat screen in display order. Stars come last, and " &gt;" is appended when the right
	/// arrow is usable.
	/// </summary>
	static string Stat(LevelSelect s) => Show(new[] { s.Title, s.levelDescription, s.LevelPicture, s.cleared, s.locked, s.comingLater, s.leftButton, s.starBox }, s.Stars) + (s.rightButton.GetComponent<Button>().interactable ? " >" : "");

	[Fact]
	public void LevelSelection()
	{
		PlayerPrefs.SetInt("UnlockForLevel0", 1);
		PlayerPrefs.SetInt("UnlockForLevel1", 1);
		PlayerPrefs.SetInt("StarsForLevel0", 2);
		LevelSelect s = Select();
		Host.Frame();
		string farm = Stat(s);
		// With levels 0 and 1 unlocked and 2 stars on level 0, the screen starts on Farm. It shows
		// Farm as cleared with both arrows, and Stars0 and Stars1 are the two earned stars.
		Assert.Equal(" Farm descriptions1 levelSelectors1 cleared leftButton starBox Stars0 Stars1 >", farm);
		// Moving to the next level from the win screen is expected to make a new level select open
		// one level further on, at Quarry.
		Level.Add<Menu>("WinScreen").NextLevel();
		s = Select();
		Host.Frame();
		Assert.False(s.statusScreen.activeSelf);
		// An empty move only waits for the camera transition to the new level to finish.
		Go(s, () => { });
		Assert.Equal(" Quarry descriptions2 levelSelectors2 locked leftButton starBox", Stat(s));
		Assert.Equal(s.cameraLocations[2].transform.position, s.mainCamera.transform.position);
		s.MoveRight();
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedLevel"));
		Go(s, s.MoveLeft);
		Assert.Equal(farm, Stat(s));
	}

	[Fact]
	public void LevelSelectStatScreens()
	{
		// Each case gives a SelectedLevel, the expected screen, and a level to unlock before the
		// next case. The three cases cover locked and cleared Tutorial and the last level, Forest.
		foreach((int level, string screen, int unlock) in new[] {
			(-1, " Tutorial descriptions0 levelSelectors0 locked", 0),
			(-1, " Tutorial descriptions0 levelSelectors0 cleared >", 3),
			(2, " Forest descriptions3 levelSelectors3 cleared comingLater leftButton starBox", 9) }) {
			PlayerPrefs.SetInt("SelectedLevel", level);
			Application.LoadLevel("SceneMainMenu");
			LevelSelect s = Select();
			Host.Frame();
			Assert.Equal(screen, Stat(s));
			PlayerPrefs.SetInt("UnlockForLevel" + unlock, 1);
		}
		// After Forest, Menu.lastLevel is expected to be set, and NextLevel must then leave
		// LevelSelect.next unset.
		Assert.True(Menu.lastLevel);
		Level.Add<Menu>("WinScreen").NextLevel();
		Assert.False(LevelSelect.next);
	}

	[Fact]
	public void WorldMap()
	{
		PlayerPrefs.SetInt("UnlockForLevel1", 1);
		PlayerPrefs.SetInt("StarsForLevel1", 2);
		OverWorld w = Scene<OverWorld>();
		// The chosen level is read from the level buttons, the selector and the star panel
		// together.
		System.Func<string> chosen = () => Show(w.levelButtons, w.levelSelector, new[] { w.StarAchievement });
		Host.Frame();
		// With level 1 unlocked, two map buttons and selector 1 are shown, along with background
		// layers 2 and 1.
		Assert.Equal(" levelButtonsMap0 levelButtonsMap1 levelSelector1 changingBackground2 changingBackground1", Show(w.levelButtonsMap, w.levelSelector, new[] { w.mapBackgroundLayer, w.mapCrossFadeLayer }));
		w.SelectLevel(1);
		// Two stars on level 1 show GoldStars0 and GoldStars1; the third slot shows BlackStars2.
		Assert.Equal(" levelUnlockedImages1 levelSelector1 StarAchievement GoldStars0 GoldStars1 BlackStars2", chosen() + Show(w.GoldStars, w.BlackStars));
		w.SelectLevel(2);
		Assert.Equal(" levelLockedImages2 levelSelector2", chosen());
		w.ResetSelect();
		// After ResetSelect, nothing in these groups is active.
		Assert.Equal("", chosen());
	}

	[Fact]
	public void OverWorldFadeAfterUnlock()
	{
		PlayerPrefs.SetInt("UnlockForLevel1", 1);
		// changeMap is set before the script starts, so it begins a cross-fade from the older map
		// to the newly unlocked one.
		OverWorld.changeMap = true;
		OverWorld w = Scene<OverWorld>();
		RawImage fade = w.mapCrossFadeLayer.GetComponent<RawImage>();
		System.Func<string> maps = () => Show(new[] { w.mapBackgroundLayer, w.mapCrossFadeLayer }) + " " + fade.color.a;
		Host.Frame();
		// The fade layer's alpha is expected at 0.98 after the first frame, with background 1 over
		// layer 0.
		Assert.Equal(" changingBackground1 changingBackground0 0.98", maps());
		RunUntil(() => fade.color.a <= 0);
		Assert.StartsWith(" changingBackground1 changingBackground0 ", maps());
		RunUntil(() => fade.color.a > 0);
		// Once the alpha returns above zero, the layers are expected to have moved on to
		// backgrounds 2 and 1 at full alpha.
		Assert.Equal(" changingBackground2 changingBackground1 1", maps());
	}

	static Encyclopaedia Book() => Scene<Encyclopaedia>(e => e.GATracker.AddComponent<GoogleAnalyticsV3>());
	/// <summary>
	/// Shows the page text, then " &lt;" or " " for the left arrow and "&gt;" for the right arrow.
	/// The content's y scale and the scroll value come last. For example, " information0 &gt;21"
	/// means page 0, only the right arrow usable, scale 2 and scroll 1.
	/// </summary>
	static string Page(Encyclopaedia e) => Show(new[] { e.content }) + (e.leftArrow.GetComponent<Button>().interactable ? " <" : " ") + (e.rightArrow.GetComponent<Button>().interactable ? ">" : "") + e.content.transform.localScale.y + e.scroll.value;

	[Fact]
	public void EncyclopaediaPages()
	{
		Encyclopaedia e = Book();
		Host.Frame();
		Assert.Equal("Analytics screen: Viewing Encyclopaedia", Assert.Single(Host.printed));
		Assert.Equal(" information0 >21", Page(e));
		e.scroll.value = 0;
		e.moveRight();
		Host.Frame();
		// Page 1 has both arrows usable, and its content scale is expected back at 1.
		Assert.Equal(" information1 <>11", Page(e));
		e.moveLeft();
		Host.Frame();
		Assert.Equal(" information0 >21", Page(e));
		// Escape is expected to return to the main menu scene.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.Equal("SceneMainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void EncyclopaediaLastPage()
	{
		Encyclopaedia e = Book();
		Host.Frame();
		for(int i = 0; i < 3; i++, Host.Frame()) e.moveRight();
		// Three moves right reach page 3, where the right arrow is no longer usable.
		Assert.Equal(" information3 <11", Page(e));
	}

	static Test Proto(params int[] stars)
	{
		// The private static unlock count persists between tests, so it is reset to 0 first.
		typeof(Test).GetField("levelsUnlocked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		return Scene<Test>(t => {
			t.comingLater.SetActive(false);
			// Wave counts for the four levels are 3, 5, 7 and 9; the stat line shows the current
			// level's count.
			t.waveNumbers = new[] { 3, 5, 7, 9 };
			t.starNumbers = stars;
		});
	}

	static string Stat(Test t) => Show(new[] { t.levelTitle, t.numberOfPlays, t.numberOfWins, t.numberOfWaves, t.cleared, t.locked, t.comingLater, t.leftButton }, t.Stars);

	[Fact]
	public void LevelSelectPrototype()
	{
		Test t = Proto(0, 0, 0, 0);
		Host.Frame();
		// Reads as title, plays, wins, waves and locked: Tutorial has 0 plays, 0 wins and 3 waves.
		Assert.Equal(" Tutorial 0 0 3 locked", Stat(t));
		t.playLevel();
		Go(t, t.BackToMenu);
		// One play and one return to the menu count as one play and one win, with two stars.
		Assert.Equal(" Tutorial 1 1 3 cleared Stars0 Stars1", Stat(t));
		t.UnlockAllLevels();
		// After UnlockAllLevels, four moves right reach Forest, which shows comingLater.
		for(int i = 0; i < 4; i++) Go(t, t.moveRight);
		Assert.Equal(" Forest 0 0 9 comingLater leftButton", Stat(t));
		Go(t, t.moveleft);
		Assert.Equal(" Quarry 0 0 7 leftButton", Stat(t));
		t.MuteButton();
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void PrototypeStarsAndLock()
	{
		Test t = Proto(0, 1, 4, 0);
		Host.Frame();
		Go(t, t.moveRight);
		// On a fresh state, the first moveRight is expected not to leave Tutorial.
		Assert.Equal(" Tutorial 0 0 3 locked", Stat(t));
		t.playLevel();
		t.moveRight();
		Vector3 statue = (t.enemyPositions[0].transform.position - t.arthurSpawnPoints[0].transform.position).normalized;
		// The character must face from its spawn point toward enemy position 0. This is checked
		// again after the next move.
		Assert.Equal(0, Vector3.Distance(statue, t.Arthur.transform.rotation * Vector3.forward), 3);
		Go(t, t.moveRight);
		Assert.Equal(0, Vector3.Distance(statue, t.Arthur.transform.rotation * Vector3.forward), 3);
		Assert.Equal(" Farm 0 0 5 locked leftButton Stars0", Stat(t));
		t.playLevel();
		Go(t, t.BackToMenu);
		Assert.Equal(" Farm 1 1 5 cleared leftButton Stars0 Stars1", Stat(t));
		Go(t, t.moveRight);
		// The star counts 0, 1 and 4 passed to Proto show as no stars on Tutorial, one on Farm,
		// and three on Quarry.
		Assert.Equal(" Quarry 0 0 7 locked leftButton Stars0 Stars1 Stars2", Stat(t));
	}

	[Fact]
	public void MenuMusicAcrossScenes()
	{
		// The private static spawned flag would otherwise leak from earlier tests.
		typeof(MenuMusic).GetField("spawned", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		AudioSource music = Scene<MenuMusic>().GetComponent<AudioSource>();
		foreach(string scene in new[] { "Level2", "SceneMainMenu" }) {
			Application.LoadLevel(scene);
			Host.Frame();
			// Music is expected to stop in Level2 and play again in SceneMainMenu.
			Assert.Equal(scene != "Level2", music.isPlaying);
		}
		// A second MenuMusic is expected to remove itself, leaving only the first.
		Assert.False(Scene<MenuMusic>());
		Assert.Single(Host.All<MenuMusic>());
	}

	[Fact]
	public void Mute()
	{
		MuteButton b = Scene<MuteButton>();
		// Each press alternates between muteOff with volume 1 and muteOn with volume 0.
		foreach(string state in new[] { " muteOff1", " muteOn0", " muteOff1" }) {
			Host.Frame();
			Assert.Equal(state, Show(new[] { b.gameObject }) + AudioListener.volume);
			b.ToggleMute();
		}
	}

	[Fact]
	public void ForestAmbience()
	{
		ForestBackground f = Scene<ForestBackground>(b => {
			b.waitTime = 2;
			// The four clips get lengths 0 to 3, so each clip can be identified by its length.
			for(int i = 0; i < 4; i++) b.backgroundAudio[i].length = i;
		});
		float last = 0, due = 0;
		string heard = "";
		for(int i = 0; i < 1800; i++) {
			Host.Frame();
			if(!f.sound.isPlaying) continue;
			// A new clip must start 2 s (waitTime) after the previous clip's length has run out,
			// with at most 0.05 s of frame slack.
			Assert.InRange(Time.time - last, due, due + 0.05f);
			last = Time.time;
			due = f.sound.clip.length + 2;
			heard += f.sound.clip.length;
			// Stopping the clip by hand lets the next start be detected as soon as it begins.
			f.sound.Stop();
		}
		// More than two distinct lengths must have been heard over 1800 frames.
		Assert.True(heard.Distinct().Count() > 2);
	}

	[Fact]
	public void SoundPicks()
	{
		BackgroundMusic m = Scene<BackgroundMusic>();
		List<AudioClip> clips = m.spawnSounds.Concat(m.deathSounds).ToList();
		System.Func<AudioClip>[] picks = { m.randomSpawnSnd, () => m.randomDeathSnd(true), () => m.randomDeathSnd(false) };
		// Indexes 0-3 are spawn clips and 4-7 are death clips. Forty picks each are expected to
		// cover 0-3, then 4-5 for randomDeathSnd(true) and 6-7 for false.
		Assert.Equal(" 0123 45 67", string.Concat(picks.Select(pick => " " + string.Concat(Enumerable.Range(0, 40).Select(i => clips.IndexOf(pick())).Distinct().OrderBy(i => i)))));
	}

	[Fact]
	public void Tutorial()
	{
		Level.Basics(3);
		TutorialManager m = Scene<TutorialManager>(t => {
			t.tag = "TutorialManager";
			t.HUDElements = new[] { O("HUD") };
		}, false);
		TutorialSkip skip = Scene<TutorialSkip>(k => k.messages = new[] { m.shotFiredMessage });
		GameObject[] items = skip.itemsUnlockedByMessage;
		void Message(GameObject g, GameObject next) {
			TutorialMessage t = g.AddComponent<TutorialMessage>();
			t.nextMessage = next;
			t.skipButton = skip.gameObject;
			t.itemsUnlockedByMessage = items;
		}
		Message(m.bluePrintCollectedMessage, m.buildPrompt);
		Message(m.upgradeBoughtMessage, null);
		System.Func<string> shown = () => Show(new[] { m.bluePrintCollectedMessage, m.buildPrompt, m.builtSiegeMessage, m.shotFiredMessage, m.upgradeBoughtMessage, m.HUDElements[0], items[0] });
		TutorialScroll scroll = Level.Add<TutorialScroll>("Scroll", c => c.gameObject.AddComponent<BoxCollider>().isTrigger = true);
		GameObject.FindWithTag("Arthur").AddComponent<BoxCollider>();
		Host.Frame();
		// The tutorial scroll is expected to be destroyed after the first frame.
		Assert.False(scroll);
		Assert.Equal(" bluePrintCollectedMessage", shown());
		Host.Click(m.bluePrintCollectedMessage);
		// Clicking the first message is expected to show its next message and unlock the shared
		// item.
		Assert.Equal(" buildPrompt itemsUnlockedByMessage0", shown());
		items[0].SetActive(false);
		Object.Instantiate(Level.BallistaPrefab().gameObject);
		Tower tower = Host.All<Tower>()[0];
		Host.Frame();
		Assert.Equal(" builtSiegeMessage", shown());
		Level.DragAndRelease(tower, new Vector3(0, 0, 4));
		Host.Frame();
		Assert.Equal(" shotFiredMessage", shown());
		Host.Click(skip.gameObject);
		// Skipping is expected to restore the HUD.
		Assert.Equal(" HUD itemsUnlockedByMessage0", shown());
		Host.Click(tower.gameObject);
		Host.All<UpgradePanel>()[0].BuyArcher();
		Host.Run(0.1f);
		Assert.Equal(" upgradeBoughtMessage itemsUnlockedByMessage0", shown());
		Host.Click(m.upgradeBoughtMessage);
		Assert.Equal(" HUD itemsUnlockedByMessage0", shown());
		var tap = Scene<TutorialEnableOtherObjectOnInput>(i => i.enable = i.onTap = true);
		Host.Click(tap.gameObject);
		// Tapping enables all four generated objectsAffected.
		Assert.Equal(4, tap.objectsAffected.Count(g => g.activeSelf));
		Scene<TutorialEnableOtherObjectOnInput>(i => {
			i.onDrag = true;
			i.objectsAffected = tap.objectsAffected;
		}).OnDrag(null);
		Host.Click(tap.gameObject);
		Assert.Equal("", Show(tap.objectsAffected));
	}

	[Fact]
	public void Wisp()
	{
		Level.Add<Camera>("Camera", c => c.transform.position = new Vector3(0, 1.5f, -4), "MainCamera");
		Vector3 start = new Vector3(0, 1.5f, 0);
		WispPatrol w = Level.Add<WispPatrol>("Wisp", p => {
			p.moving = true;
			p.transform.position = start;
		});
		Host.Frame();
		Vector3 to = w.nextMovePoint;
		Assert.InRange(Camera.main.WorldToViewportPoint(to).x, 0, 1);
		// The first move point is expected exactly 3 units from the start and inside the camera's
		// horizontal view.
		Assert.Equal(3, Vector3.Distance(start, to), 3);
		Host.Run(5);
		Vector3 rest = w.transform.position;
		Assert.True(!w.moving && Vector3.Distance(rest, to) < 0.3f);
		Host.Run(4.9f);
		// While resting, the wisp is expected to change only its height.
		Assert.NotEqual(rest.y, w.transform.position.y);
		rest.y = w.transform.position.y;
		Assert.Equal(rest, w.transform.position);
		Host.Run(0.1f);
		// The rest is expected to end between 9.9 and 10 s after the start.
		Assert.True(w.moving);
		WispPatrol far = Level.Add<WispPatrol>("Far", p => {
			p.moving = true;
			p.transform.position = new Vector3(1000, 1.5f, 0);
		});
		Host.Frame();
		// A wisp far outside the view is expected to keep its own x for the next point.
		Assert.Equal(1000, far.nextMovePoint.x);
	}

	[Fact]
	public void Spin()
	{
		Transform s = Level.Add<PassiveSpin>("Spin", p => p.transform.rotation = Quaternion.Euler(0, 90, 0)).transform;
		Host.Run(2);
		// Starting from a 90° yaw, after 2 s forward is expected along +x and up along +z.
		Assert.Equal(0, Vector3.Distance(new Vector3(1, 0, 0), s.rotation * Vector3.forward), 3);
		Assert.Equal(0, Vector3.Distance(new Vector3(0, 0, 1), s.rotation * Vector3.up), 3);
	}
}
