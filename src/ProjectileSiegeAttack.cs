/*
 * Flies a projectile straight ahead each frame until it is maxRange away from its tower, then
 * destroys it. SetTarget aims it once with LookAt, and SetRange sets the limit. Because maxRange
 * starts at zero, SetRange has to run before the first Update; otherwise the distance test fails
 * and the projectile is destroyed at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileSiegeAttack : MonoBehaviour
{
    public GameObject tower, impact, flameEffect;
    protected float maxRange;
    public float damage;
    public float speed;
    public bool hasMage;
    protected bool piercedIronGuard = false;
    protected List<GameObject> enemies = new List<GameObject>();
    protected TestManager testManager; 

    void Start ()
    {
        testManager = GameObject.FindWithTag("TestManager").GetComponent<TestManager>();
    }

    void Update ()
    {
        // Distance is measured from the tower's current position, so the limit moves with the
        // tower.
        if (Vector3.Distance(tower.transform.position, this.transform.position) < maxRange)
        {
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
        }
        else
        {
            Destroy (this.gameObject);
        }

	    if(hasMage)
		{
			// Reactivated on every frame while hasMage is set, not only once.
			flameEffect.SetActive(true);
		}
    }

    public void SetRange(float newRange)
    {
        maxRange = newRange;
    }

    public void SetTarget (Vector3 target)
    {
        transform.LookAt(target);
    }

    public void SetPiercedIronGuard(bool pierced)
    {
        piercedIronGuard = pierced;
    }

    public bool GetPiercedIronGuard()
    {
        return piercedIronGuard;
    }
}
