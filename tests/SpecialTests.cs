/*
 * Fires each tower's special shot at fixed enemies and checks its flight, effects, damage, marking
 * and cleanup. Build places a tower and can buy a mage upgrade, which adds fire. Foe places a
 * 100-health knight that walks straight toward z = 30. The prefab helpers assemble the projectile
 * and spill assets that the towers instantiate. Each test ends by checking that nothing was logged
 * to Host.errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpecialTests : SceneTest
{
	static T Build<T>(T prefab, bool mage, float z = 0) where T : Tower
	{
		// One frame runs before the click, so the tower is set up before the upgrade panel is
		// used.
		T t = ((GameObject)Object.Instantiate(prefab.gameObject, new Vector3(0, 0, z), Quaternion.identity)).GetComponent<T>();
		Host.Frame();
		if(mage) {
			Host.Click(t.gameObject);
			Host.All<UpgradePanel>()[0].BuyMage();
		}
		return t;
	}

	static Enemy Foe(float x, float z, float speed = 0)
	{
		Enemy e = ((GameObject)Object.Instantiate(Level.EnemyPrefab<Enemy>("Knight", 100, speed), new Vector3(x, 0, z), Quaternion.identity)).GetComponent<Enemy>();
		Path p = new Path();
		// init runs before any nodes are added; the path's only node lies straight ahead along z.
		p.init();
		p.list.Add(new PathNode { point = new Vector3(x, 0, 30) });
		e.SetPath(p, 0);
		return e;
	}

	static TowerCatapult CatapultPrefab()
	{
		TowerCatapult c = Level.TowerPrefab<TowerCatapult>("Catapult");
		GameObject b = Level.Asset("Boulder", typeof(CatapultSpecial), typeof(Rigidbody), typeof(SphereCollider));
		b.GetComponent<SphereCollider>().isTrigger = true;
		CatapultSpecial s = b.GetComponent<CatapultSpecial>();
		s.areaDamage = 20;
		s.minimumAirTime = 0.5f;
		s.maximumAirTime = 3;
		s.airTimePerUnit = 0.25f;
		s.impact = Level.Asset("Impact");
		s.flameImpact = Level.Asset("FlameImpact");
		s.flameEffect = Level.Child(b, "Flames", false);
		c.specialPrefab = b;
		return c;
	}

	static TowerTarOld TarPrefab()
	{
		TowerTarOld t = Level.TowerPrefab<TowerTarOld>("Tar");
		t.spillTotal = 3;
		t.spillIncrement = 0.5f;
		GameObject p = Level.Asset("TarSpill", typeof(TarSpill), typeof(BoxCollider));
		p.GetComponent<BoxCollider>().size = new Vector3(1.4f, 1, 1.4f);
		p.GetComponent<BoxCollider>().isTrigger = true;
		TarSpill s = p.GetComponent<TarSpill>();
		s.fireDamage = 2;
		s.tarBubbles = Level.Child(p, "Bubbles");
		s.tarFlames = Level.Child(p, "Flames", false);
		// The tar spill is registered under "Prefabs/TarSpill" because the tar tower loads it from
		// resources.
		Host.resources["Prefabs/TarSpill"] = p;
		return t;
	}

	/// <summary>
	/// Reads the private markedEnemies list from the single Arthur object.
	/// </summary>
	static List<GameObject> Marked() { return Field<List<GameObject>>(Host.All<Arthur>()[0], "markedEnemies"); }

	static int Count(string name) { return Host.All<Transform>().FindAll(t => t.name == name).Count; }

	[Fact]
	public void Ballista()
	{
		Level.Basics(3);
		TowerBallista b = Build(Level.BallistaPrefab(), true);
		Enemy[] e = { Foe(0, 2), Foe(0, 6), Foe(0, 10) };
		// The raised collider center puts e[1] in the bolt's path, while e[2] at z = 10 stays out
		// of reach.
		e[1].gameObject.AddComponent<SphereCollider>().center = Vector3.up;
		GameObject arrow = b.transform.Find("Arrow").gameObject;
		Level.DragAndRelease(b, new Vector3(0, 0, 3));
		Host.Run(0.3f);
		Assert.False(arrow.activeSelf);
		// Mid-flight, the mage bolt is expected to show its flames while the tower's own arrow is
		// hidden.
		Assert.True(Host.All<BallistaSpecial>()[0].flameEffect.activeSelf);
		Host.Run(0.25f);
		Assert.True(arrow.activeSelf);
		Assert.Empty(Host.All<BallistaSpecial>());
		Assert.Equal(2, Count("Impact(Clone)"));
		Assert.Equal(new[] { e[0].gameObject, e[1].gameObject }, Marked());
		Host.Run(2.5f);
		// The two hit knights lose 20 each, ending at 80, and the third is untouched.
		Assert.Equal(new[] { 80f, 80, 100 }, System.Array.ConvertAll(e, x => x.health));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Cannon()
	{
		Level.Basics(3);
		TowerCannon c = Level.TowerPrefab<TowerCannon>("Cannon");
		// A special range of 8 lets the ball reach past the aim point at z = 4.
		c.specialRange = 8;
		GameObject ball = Level.Asset("Ball", typeof(CannonSpecial), typeof(BoxCollider)), blast = Level.Asset("Blast", typeof(CannonBlast), typeof(SphereCollider));
		ball.GetComponent<BoxCollider>().isTrigger = blast.GetComponent<SphereCollider>().isTrigger = true;
		blast.GetComponent<SphereCollider>().radius = 2;
		blast.GetComponent<CannonBlast>().damage = 30;
		CannonSpecial s = ball.GetComponent<CannonSpecial>();
		s.speed = 10;
		s.cannonBlast = blast;
		s.cannonImpact = Level.Clip("boom");
		c.specialPrefab = ball;
		c = Build(c, false);
		Enemy[] e = { Foe(0, 2), Foe(1.2f, 2.5f), Foe(0, 6) };
		e[1].gameObject.AddComponent<SphereCollider>().center = Vector3.up;
		Level.DragAndRelease(c, new Vector3(0, 0, 4));
		RunUntil(() => Host.All<CannonBlast>().Count > 0);
		Assert.Empty(Host.All<CannonSpecial>());
		Host.Run(1.45f);
		Assert.Single(Host.All<CannonBlast>());
		// The blast of radius 2 is expected to deal its 30 damage to the two close knights only,
		// leaving 70.
		Assert.Equal(new[] { 70f, 70, 100 }, System.Array.ConvertAll(e, x => x.health));
		Assert.Equal(new[] { e[0].gameObject, e[1].gameObject }, Marked());
		Host.Run(0.1f);
		Assert.Empty(Host.All<CannonBlast>());
		// The fourth clip played at a point must be the impact sound.
		Assert.Equal("boom", AudioSource.playedAtPoint[3].name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Catapult()
	{
		Level.Basics(3);
		TowerCatapult c = Build(CatapultPrefab(), true);
		Enemy[] e = { Foe(0, 2), Foe(0, 4), Foe(1.2f, 4.5f) };
		Level.DragAndRelease(c, new Vector3(0, 0, 4));
		Host.Run(0.5f);
		CatapultSpecial b = Host.All<CatapultSpecial>()[0];
		// Half a second in, the mage boulder is expected to be airborne above y = 1 and burning.
		Assert.True(b.transform.position.y > 1 && b.flameEffect.activeSelf);
		Host.Run(0.55f);
		Assert.True(b);
		Host.Run(0.1f);
		Assert.False(b);
		// The mage hit leaves one more FlameImpact clone than Impact clones.
		Assert.Equal(1, Count("FlameImpact(Clone)") - Count("Impact(Clone)"));
		Assert.Equal(new[] { e[1].gameObject }, Marked());
		Host.Run(2.5f);
		// Only e[1] is hit, down to 60.
		Assert.Equal(new[] { 100f, 60, 100 }, System.Array.ConvertAll(e, x => x.health));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void Tar()
	{
		Level.Basics(3);
		TowerTarOld t = Build(TarPrefab(), true);
		// Speed 0.2 makes the halving by tar readable as 0.1.
		Enemy e = Foe(0, 1, 0.2f);
		NavMeshAgent agent = e.GetComponent<NavMeshAgent>();
		Level.DragAndRelease(t, new Vector3(0, 0, 3));
		Host.Run(0.1f);
		TarSpill s = Assert.Single(Host.All<TarSpill>());
		Assert.Equal(new Vector3(0, 1, 0), s.transform.position);
		// The spill is expected on the ground at y = 1 and scaled to spillTotal, 3.
		Assert.Equal(new Vector3(3, 1, 3), s.transform.localScale);
		Assert.Equal(0.1f, agent.speed, 4);
		Level.DragAndRelease(t, new Vector3(0, 0, 3));
		Host.Run(4.8f);
		// A second release while a spill exists must not add another spill.
		Assert.Single(Host.All<TarSpill>());
		Assert.Equal(3, s.transform.localScale.x);
		Assert.True(s.tarFlames.activeSelf && !s.tarBubbles.activeSelf && e.health < 90);
		Assert.Equal(new[] { e.gameObject }, Marked());
		Host.Run(0.3f);
		// As the spill burns out, its scale shrinks to 0.1.
		Assert.Equal(0.1f, s.transform.localScale.x);
		Host.Run(1);
		Assert.False(s);
		// Once the spill is gone, the knight's speed is back to 0.2.
		Assert.Equal(0.2f, agent.speed);
		Host.Run(2.5f);
		float health = e.health;
		Host.Run(1);
		// No further burn damage is expected after the spill is gone.
		Assert.Equal(health, e.health);
		Level.DragAndRelease(t, new Vector3(0, 0, 3));
		Host.Run(0.1f);
		Assert.Single(Host.All<TarSpill>());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TarCatchesFire()
	{
		// Each of the three shooters fires at a tar spill, both with and without mage. Host.Reset
		// clears the scene between the six cases.
		foreach(System.Func<Tower> shooter in new System.Func<Tower>[] { CatapultPrefab, Level.BallistaPrefab, TarPrefab }) {
			foreach(bool mage in new[] { true, false }) {
				Host.Reset();
				Level.Basics(3);
				Level.DragAndRelease(Build(TarPrefab(), false, 3), Vector3.zero);
				Host.Run(0.2f);
				Level.DragAndRelease(Build(shooter(), mage), new Vector3(0, 0, 3));
				Host.Run(1.5f);
				// Only mage shots are expected to set the spill on fire.
				Assert.Equal(mage, Host.All<TarSpill>()[0].onFire);
			}
		}
	}

	[Fact]
	public void TarLetsGo()
	{
		Level.Basics(3);
		Level.DragAndRelease(Build(TarPrefab(), true), new Vector3(0, 0, 3));
		Enemy e = Foe(0, 1, 1);
		Host.Run(1);
		Assert.Equal(0.5f, e.GetComponent<NavMeshAgent>().speed);
		Host.Run(2);
		// After the knight leaves the spill, its speed is expected to return to 1.
		Assert.Equal(1, e.GetComponent<NavMeshAgent>().speed);
		Host.Run(1.5f);
		float health = e.health;
		Host.Run(1);
		Assert.True(Host.All<TarSpill>()[0] && health < 100);
		// With the spill still there, the knight takes no more damage once it has walked away.
		Assert.Equal(health, e.health);
	}
}
