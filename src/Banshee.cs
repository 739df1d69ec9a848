using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An enemy that reports every tower it has touched as in range or out of range each frame.
/// </summary>
public class Banshee : Enemy {

    private List<GameObject> towers = new List<GameObject>();
    private bool inRange;

    protected override void Start()
    {
        base.Start();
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
            bool check = false;

            // Prevents the same tower being queued twice from repeated trigger entries.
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
    /// Each tower is reported once and then dropped; a tower is only queued again when its trigger
    /// is entered again.
    /// </summary>
    private void SpecialMist(bool bansheeDead)
    {
        bool loop = true;
        // The loop ends only when the list is empty, because loop is never set to false.
        while (towers.Count>0 && loop)
        {
            
            
            if (towers[0] == null)
            {
                towers.RemoveAt(0);
            }
            else if (Vector3.Distance(transform.position, towers[0].transform.position) > 1.5f || bansheeDead)
            {
                inRange = false;
                towers[0].GetComponent<Tower>().BansheeSpecial(inRange);
                towers.RemoveAt(0);
            }
            else
            {
                inRange = true;
                towers[0].GetComponent<Tower>().BansheeSpecial(inRange);
                towers.RemoveAt(0);
            }
        }
    }

}
