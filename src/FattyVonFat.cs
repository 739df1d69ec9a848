/*
 * An Enemy subclass that passes its health ratio to the animator every frame and, when it dies,
 * spawns a deathImpact effect half a second later at the middle height of its capsule collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FattyVonFat : Enemy {
    
    public float firstGrowthPercent;
    public float secondGrowthPercent;
    public GameObject deathImpact;

    private List<GameObject> enemies = new List<GameObject>();

    protected override void Update()
    {
        base.Update();
        animator.SetFloat("healthRatio", (health/maxHealth));
        
    }

    protected override void Die()
    {
        // StartCoroutine runs Explode up to its first yield straight away, so the hasDied check
        // inside it happens before base.Die runs.
        StartCoroutine(Explode());
        base.Die();
    }

    private IEnumerator Explode()
    {

        if (!hasDied)
        {
            yield return new WaitForSeconds(0.5f);

            // The spawn point is raised by half the collider height. With a height of 2, the
            // impact appears 1 unit above the pivot.
            Instantiate(deathImpact, this.transform.position + (Vector3.up * (this.GetComponent<CapsuleCollider>().height / 2)), this.transform.rotation);
        }
        
    }
}
