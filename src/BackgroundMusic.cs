/*
 * Picks random audio clips from two arrays set in the inspector, one for spawns and one for
 * deaths, and keeps the last index and clip in fields that both methods share.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour {

    public AudioClip[] spawnSounds;
    public AudioClip[] deathSounds;

    private AudioClip sound;
    private int index;

    public AudioClip randomSpawnSnd()
    {
        index = Random.Range(0, spawnSounds.Length);
        sound = spawnSounds[index];

        return sound;
    }

    public AudioClip randomDeathSnd(bool isMounted)
    {

        if(!isMounted)
        {
            // Unity's int Random.Range leaves out its upper bound, so an unmounted death picks
            // from index 2 onward and a mounted death picks only index 0 or 1.
            index = Random.Range(2, deathSounds.Length);
        }
        else
        {
            index = Random.Range(0, 2);
        }
        
        sound = deathSounds[index];
       
        return sound;
    }
}
