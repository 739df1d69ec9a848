using UnityEngine;
using System.Collections;

/// <summary>
/// Walks its spawner's path node by node with its NavMeshAgent; one that gets past the last node
/// costs the player a life.
/// </summary>
public class Enemy : MonoBehaviour {
	public bool hasDied;
	public float health;
	public float maxHealth;
	public bool isMounted;

	protected Animator animator;
	protected string deathAnimation = "Death";

	private NavMeshAgent agent;
	private float normalSpeed;
	private Path path;
	private int nextNode;
	private Spawner spawner;
	private GameManager manager;
	private TestManager testManager;
	private BackgroundMusic backgroundMusic;

	// A burn deals its damage in fireTicks ticks, one every fireTickTime seconds.
	private const int fireTicks = 4;
	private const float fireTickTime = 0.5f;
	private const float tarTickTime = 0.5f;
	private float tarDamage;
	private bool onTar;
	private bool tarBurning;

	protected virtual void Start () {
		animator = GetComponent<Animator>();
		agent = GetComponent<NavMeshAgent>();
		normalSpeed = agent.speed;

		testManager = GameObject.FindWithTag("TestManager").GetComponent<TestManager>();
		backgroundMusic = GameObject.FindWithTag("BackgroundMusic").GetComponent<BackgroundMusic>();

		AudioSource.PlayClipAtPoint(backgroundMusic.randomSpawnSnd(), transform.position);
	}

	protected virtual void Update () {
		if(hasDied) {
			return;
		}

		// Past the last node the enemy has got through.
		if(nextNode >= path.list.Count) {
			manager.LoseLife();
			spawner.RemoveEnemy(gameObject);
			Destroy(gameObject);
			return;
		}

		Vector3 node = path.list[nextNode].GetVector();
		agent.SetDestination(node);
		if(Vector3.Distance(transform.position, node) < 0.5f) {
			nextNode++;
		}
	}

	public void SetPath(Path path, int nextNode) {
		this.path = path;
		this.nextNode = nextNode;
	}

	public void SetSpawner(Spawner spawner) {
		this.spawner = spawner;
	}

	public void SetManager(GameManager manager) {
		this.manager = manager;
	}

	public void TakeDamage(float damage) {
		health -= damage;
		if(health <= 0 && !hasDied) {
			Die();
		}
	}

	/// <summary>
	/// The body stays a second, long enough for FattyVonFat's half-second explosion.
	/// </summary>
	protected virtual void Die() {
		hasDied = true;
		agent.Stop();
		animator.Play(deathAnimation);
		spawner.RemoveEnemy(gameObject);
		testManager.LogEnemyKilled(gameObject);
		AudioSource.PlayClipAtPoint(backgroundMusic.randomDeathSnd(isMounted), transform.position);
		Destroy(gameObject, 1f);
	}

	public void StatusSlow(float factor) {
		agent.speed = normalSpeed * factor;
	}

	public void RestoreSpeed() {
		agent.speed = normalSpeed;
	}

	/// <summary>
	/// Burns for damage in total over the two seconds after the hit.
	/// </summary>
	public void StatusFire(float damage) {
		StartCoroutine(Burn(damage / fireTicks));
	}

	private IEnumerator Burn(float tickDamage) {
		for(int i = 0; i < fireTicks; i++) {
			yield return new WaitForSeconds(fireTickTime);
			if(hasDied) {
				yield break;
			}
			TakeDamage(tickDamage);
			testManager.LogFireDamage(tickDamage, gameObject);
		}
	}

	/// <summary>
	/// Burns for damage per second until StopStatusFireTar. Repeated calls only update the rate,
	/// so one burn runs however often the tar ticks.
	/// </summary>
	public void StatusFireTar(float damage) {
		tarDamage = damage;
		onTar = true;
		if(!tarBurning) {
			StartCoroutine(BurnTar());
		}
	}

	public void StopStatusFireTar() {
		onTar = false;
	}

	private IEnumerator BurnTar() {
		tarBurning = true;
		yield return new WaitForSeconds(tarTickTime);
		while(onTar && !hasDied) {
			float tickDamage = tarDamage * tarTickTime;
			TakeDamage(tickDamage);
			testManager.LogFireDamage(tickDamage, gameObject);
			yield return new WaitForSeconds(tarTickTime);
		}
		tarBurning = false;
	}
}
