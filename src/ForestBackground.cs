/*
 * Loops ambient sounds. A coroutine plays one random clip, waits for that clip to finish plus
 * waitTime, and then raises a flag. Update sees the flag and starts the next round.
 */
using UnityEngine;
using System.Collections;

public class ForestBackground : MonoBehaviour {

    public AudioSource sound;
    public AudioClip[] backgroundAudio;
    public float waitTime;

    private int index;
    private bool newBackgroundNoise;

    void Start () 
    {
        StartCoroutine(backgroundNoises());
    }
	
	void Update () 
    {
	    if(newBackgroundNoise)
        {

            StartCoroutine(backgroundNoises());
            newBackgroundNoise = false;
        }
	}

    private IEnumerator backgroundNoises()
    {
        
        index = Random.Range(0, backgroundAudio.Length);
        sound.clip = backgroundAudio[index];
        sound.Play();
        // With a 4 second clip and a waitTime of 2, the next clip is chosen 6 seconds after this
        // one starts.
        yield return  new WaitForSeconds(backgroundAudio[index].length + waitTime);
        newBackgroundNoise = true;

    }
}
