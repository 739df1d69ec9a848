/*
 * Drives ballista towers through aiming, firing, cooldown, building and upgrades, and through
 * enemies that act on towers or the goal. Aim stands in for a player's drag. The shot is read back
 * through GameManager.GetMostRecentSiegeShot, and purchases through the log manager's private
 * list. Spawn runs a single one-enemy wave on the shared route and returns the first enemy of the
 * requested type once it exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TowerTests : SceneTest
{
	static readonly Vector3[] path = { new Vector3(-4, 0, 2), new Vector3(4, 0, 2) };

	// The one enemy of a one-wave spawner on path.
	static T Spawn<T>(GameObject prefab) where T : Enemy
	{
		// A one-wave spawner is started immediately instead of waiting for the wave button.
		Level.Spawner(path, prefab, 0, 1).StartWave();
		RunUntil(() => Host.All<T>().Count > 0);
		return Host.All<T>()[0];
	}

	static Banshee SpawnBanshee()
	{
		GameObject prefab = Level.EnemyPrefab<Banshee>("Banshee", 10);
		// The trigger collider is what lets the banshee reach towers in range.
		prefab.GetComponent<CapsuleCollider>().isTrigger = true;
		return Spawn<Banshee>(prefab);
	}

	static Tower Ballista(float x, float z)
	{
		return ((GameObject)Object.Instantiate(Level.BallistaPrefab().gameObject, new Vector3(x, 0, z), Quaternion.identity)).GetComponent<Tower>();
	}

	// The player drags the tower toward (x, 0, z), and lets go there when release.
	static void Aim(Tower tower, float x, float z, bool release = false)
	{
		if(release) Level.DragAndRelease(tower, new Vector3(x, 0, z));
		else Level.Drag(tower, new Vector3(x, 0, z));
	}

	static List<string> Purchases()
	{
		// Keeps the text after the first colon; for example "x:Ballistabought" gives
		// "Ballistabought".
		return Field<List<string>>(Host.All<TestManager>()[0], "purchasesTracking").ConvertAll(s => s.Split(':')[1]);
	}

	[Fact]
	public void Banshee()
	{
		GameManager manager = Level.Basics(3);
		Tower tower = Ballista(0, 2);
		SpawnBanshee();
		RunUntil(() => tower.inBansheeRange);
		// A disabled tower gets a TowerDeactivate effect at its own position.
		Assert.Equal(tower.transform.position, GameObject.Find("TowerDeactivate(Clone)").transform.position);
		Aim(tower, 0, -3, true);
		// Aiming a disabled tower must neither rotate it, show its range nor fire.
		Assert.Equal(Quaternion.identity, tower.transform.rotation);
		Assert.False(tower.rangeIndicator.activeSelf);
		Assert.Null(manager.GetMostRecentSiegeShot());
	}

	[Fact]
	public void BansheeSparesMageTowerAndLetsGoWhenBeyondOrDead()
	{
		Level.Basics(3);
		Tower mage = Ballista(-2, 2), passed = Ballista(0, 2), last = Ballista(2, 2);
		Host.Frame();
		Host.Click(mage.gameObject);
		mage.upgradePanel.GetComponent<UpgradePanel>().BuyMage();
		Banshee banshee = SpawnBanshee();
		RunUntil(() => banshee.transform.position.x > -2);
		// The mage tower is expected to stay free as the banshee passes it.
		Assert.False(mage.inBansheeRange);
		RunUntil(() => passed.inBansheeRange);
		// The second argument limits this wait to 3.
		RunUntil(() => !passed.inBansheeRange, 3);
		Assert.False(passed.inBansheeRange);
		Assert.True(last.inBansheeRange);
		banshee.TakeDamage(10);
		Host.Frame();
		// The banshee's death is expected to release the last tower within one frame.
		Assert.False(last.inBansheeRange);
	}

	[Fact]
	public void FattyVonFat()
	{
		Level.Basics(3);
		GameObject prefab = Level.EnemyPrefab<FattyVonFat>("Fatty", 10);
		prefab.GetComponent<FattyVonFat>().deathImpact = Level.Asset("Splat");
		FattyVonFat fatty = Spawn<FattyVonFat>(prefab);
		fatty.TakeDamage(4);
		Host.Frame();
		// 4 damage out of 10 health gives a healthRatio of (10 - 4) / 10 = 0.6.
		Assert.Equal(0.6, fatty.GetComponent<Animator>().GetFloat("healthRatio"), 4);
		fatty.TakeDamage(6);
		Vector3 at = fatty.transform.position;
		Host.Run(0.45f);
		Assert.Null(GameObject.Find("Splat(Clone)"));
		Host.Run(0.1f);
		// The splat appears between 0.45 and 0.55 s after death, one unit above the death point.
		Assert.Equal(at + Vector3.up, GameObject.Find("Splat(Clone)").transform.position);
	}

	[Fact]
	public void Goal()
	{
		Level.Basics(3);
		RawImage counter = Level.Add<RawImage>("LifeCounter");
		Level.Add<EndPoint>("EndPoint", p => {
			p.transform.position = path[1];
			p.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			p.lifeCounter = counter.gameObject;
		});
		Spawn<Enemy>(Level.EnemyPrefab<Enemy>("Knight", 10));
		Host.Run(5);
		// For the first 5 s, the life counter is still white.
		Assert.Equal(Color.white, counter.color);
		RunUntil(() => counter.color.g < 0.02f, 5);
		// A lost life flashes the counter red, with green near 0, and it then returns to white
		// within 2 s.
		Assert.True(counter.color.g < 0.02f && counter.color.r == 1);
		RunUntil(() => counter.color.g > 0.98f, 2);
		Assert.True(counter.color.g > 0.98f);
	}

	[Fact]
	public void Build()
	{
		// With SelectedLevel -1, the first tower is expected to show the tower tutorial.
		PlayerPrefs.SetInt("SelectedLevel", -1);
		GameManager manager = Level.Basics(3);
		SpawnButton button = Level.Spawner(path, Level.EnemyPrefab<Enemy>("Knight", 10), 0, 1).waveButton.GetComponent<SpawnButton>();
		Foundation[] foundations = { Level.Foundation(new Vector3(1, 0, 0)), Level.Foundation(new Vector3(-1, 0, 0)) };
		Host.Run(1);
		Assert.Equal(button.hiddenPosition, button.transform.position);
		foreach(Foundation f in foundations) {
			Host.Click(f.gameObject);
			Assert.True(f.foundationUI.activeSelf);
			f.foundationUI.GetComponent<FoundationUI>().BuildTower(Level.BallistaPrefab().gameObject);
			// Building hides both the menu and the foundation.
			Assert.False(f.foundationUI.activeSelf || f.gameObject.activeSelf);
			Host.Frame();
		}
		Assert.Equal(new[] { foundations[0].transform.position, foundations[1].transform.position }, Host.All<Tower>().ConvertAll(t => t.transform.position));
		Assert.Equal(new[] { "Ballistabought", "Ballistabought" }, Purchases());
		// The tutorial is expected at the first foundation built.
		Assert.True(manager.towerTutorial.activeSelf);
		Assert.Equal(foundations[0].transform.position, manager.towerTutorial.transform.position);
		// The wave button only returns after towers have been built.
		RunUntil(() => button.transform.position.Equals(button.shownPosition));
		Assert.Equal(button.shownPosition, button.transform.position);
	}

	[Fact]
	public void AimAndFire()
	{
		GameManager manager = Level.Basics(3);
		Tower tower = Ballista(0, 0);
		Host.Frame();
		for(int engineers = 0; engineers < 2; engineers++) {
			Aim(tower, 3, 0);
			Assert.True(tower.rangeIndicator.activeSelf);
			// Dragging toward (3, 0, 0) must turn the tower to face +x.
			Assert.Equal(1, (tower.transform.rotation * Vector3.forward).x, 4);
			tower.OnEndDrag(new PointerEventData());
			Assert.False(tower.rangeIndicator.activeSelf);
			ShotFired shot = manager.GetMostRecentSiegeShot();
			Assert.Equal(tower.gameObject, shot.firedBy);
			// The shot lands where the drag ended, near x = 3.
			Assert.True(shot.location.x > 2.9f && System.Math.Abs(shot.location.z) < 0.01f);
			Host.Frame();
			Assert.Single(Host.All<BallistaSpecial>());
			Image cooldown = Assert.Single(Host.All<Image>());
			// The cooldown is 2 s, and 1.6 s after one engineer is bought.
			float cooldownTime = 2 * (engineers == 0 ? 1 : 0.8f);
			Host.Run(cooldownTime / 2);
			// Halfway through the cooldown, the fill is about 0.5.
			Assert.Equal(0.5, cooldown.fillAmount, 1);
			Host.Run(cooldownTime / 2 + 0.05f);
			Assert.False(cooldown);
			Host.Click(tower.gameObject);
			tower.upgradePanel.GetComponent<UpgradePanel>().BuyEngineer();
		}
	}

	[Fact]
	public void ReleaseNearTowerOrWhileCoolingFiresNothing()
	{
		GameManager manager = Level.Basics(3);
		Tower tower = Ballista(0, 0);
		Host.Frame();
		Aim(tower, 3, 0);
		// A drag that ends only 0.2 from the tower cancels the shot.
		Aim(tower, 0.2f, 0, true);
		Assert.False(tower.rangeIndicator.activeSelf);
		Assert.Null(manager.GetMostRecentSiegeShot());
		Aim(tower, 3, 0, true);
		ShotFired shot = manager.GetMostRecentSiegeShot();
		Host.Run(1);
		// Firing during the 2 s cooldown leaves the last shot unchanged.
		Aim(tower, 0, 3, true);
		Assert.Same(shot, manager.GetMostRecentSiegeShot());
	}

	[Fact]
	public void Upgrades()
	{
		Level.Basics(3);
		Tower tower = Ballista(0, 0);
		Host.Frame();
		Aim(tower, 3, 0, true);
		Host.Click(tower.gameObject);
		// The first click right after firing is expected not to open the panel.
		Assert.False(tower.upgradePanel.activeSelf);
		Host.Frame();
		Host.Click(tower.gameObject);
		UpgradePanel panel = tower.upgradePanel.GetComponent<UpgradePanel>();
		Assert.True(panel.gameObject.activeSelf);
		panel.BuyArcher();
		panel.BuyMage();
		panel.BuyEngineer();
		panel.BuyArcher();
		// The second archer purchase is refused, so every count stays at 1 and only three
		// purchases are logged.
		Assert.Equal(new[] { "1", "1", "1" }, new[] { panel.archerCount.text, panel.mageCount.text, panel.engineerCount.text });
		Assert.Equal(new[] { "Archerbought", "Magebought", "Engineerbought" }, Purchases());
		// The mage upgrade is expected to swap the tower's material for "enchantment".
		Assert.Equal("enchantment", Assert.Single(tower.GetComponent<SkinnedMeshRenderer>().materials).name);
		Host.Run(2.1f);
		Aim(tower, 3, 0, true);
		Host.Run(2 / 60f);
		BallistaSpecial bolt = Assert.Single(Host.All<BallistaSpecial>());
		// After the cooldown, the next bolt carries the mage flag and flames.
		Assert.True(bolt.hasMage && bolt.flameEffect.activeSelf);
	}
}
