/*
 * An Enemy subclass that collects the towers entering its trigger and, every frame, calls
 * BansheeSpecial on each one. It passes true while the tower is within 1.5 units and false once
 * the tower is farther away or the banshee has died. A tower that gets false is dropped from the
 * list, so it is told only once. Update runs the base enemy logic first and then passes the
 * hasDied flag it leaves to SpecialMist.
 */
using UnityEngine;
using System.Collections.Generic;

public class Banshee : Enemy {

    private List<GameObject> towers = new List<GameObject>();
    private bool inRange;

    protected override void Start()
    {
        base.Start();
        // This is set after base.Start, so it replaces whatever death animation the base class
        // sets up.
        deathAnimation = "Drag to Hell";
    }

    protected override void Update ()
    {
        base.Update();
        SpecialMist(hasDied);
    }

    private void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Tower")
        { 
            // The list is scanned for the same object first, so a tower that re-enters the trigger
            // is not added a second time.
            bool check = false;

            foreach(GameObject tower in towers)
            {
                
                if(tower == other.gameObject)
                {
                    
                    check = true;
                }
            }

            if (!check)
            {
                towers.Add(other.gameObject);
            }
           
        }
        
    }

    /// <summary>
    /// A tower in range is reported each frame and kept; one beyond range, or every tower once the
    /// banshee has died, is reported out of range and dropped.
    /// </summary>
    private void SpecialMist(bool bansheeDead)
    {
        int i = 0;
        // i moves on only when a tower is kept. After RemoveAt, the next tower shifts into slot i
        // and is checked on the next pass, so none are skipped.
        while (i < towers.Count)
        {
            
            
            // In Unity a destroyed object compares equal to null, so towers destroyed while
            // tracked are removed without being notified.
            if (towers[i] == null)
            {
                towers.RemoveAt(i);
            }
            else if (Vector3.Distance(transform.position, towers[i].transform.position) > 1.5f || bansheeDead)
            {
                inRange = false;
                towers[i].GetComponent<Tower>().BansheeSpecial(inRange);
                towers.RemoveAt(i);
            }
            else
            {
                inRange = true;
                towers[i].GetComponent<Tower>().BansheeSpecial(inRange);
                i++;
            }
        }
    }

}
