/*
 * Highlights the life counter while enemies have reached the end trigger. Each object tagged Enemy
 * that enters is recorded once, and while the list is not empty Update pulses the counter image
 * between colorStart and colorEnd.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;



public class EndPoint : MonoBehaviour {

    public GameObject lifeCounter;
    public Color colorStart = Color.white;
    public Color colorEnd = Color.red;
    private float duration = 1.0F;

    private bool hasDied;
    private List<GameObject> enemiesNearEnd = new List<GameObject>();

	void Update ()
    {
	    print(enemiesNearEnd.Count);

        if (enemiesNearEnd.Count > 0)
        {
            // PingPong rises from 0 to duration and falls back again. For example, at Time.time
            // 1.25 with duration 1 it gives 0.75, so t is 0.75 and the color is three quarters of
            // the way to colorEnd.
            float t = Mathf.PingPong(Time.time, duration) / duration;
            lifeCounter.GetComponent<RawImage>().color = Color.Lerp(colorStart, colorEnd, t);
        }
        else
        {
            lifeCounter.GetComponent<RawImage>().color = colorStart;
        }
        
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            // Duplicates are skipped, so an enemy that re-enters the trigger is counted only once.
            bool check = false;

            foreach (GameObject enemy in enemiesNearEnd)
            {

                if (enemy == other.gameObject)
                {
                    
                    check = true;
                }
            }

            if (!check)
            {
                enemiesNearEnd.Add(other.gameObject);
            }

        }
    }

   


}
