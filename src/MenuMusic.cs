/*
 * Keeps a single menu music object alive across scene loads. The first instance is marked
 * DontDestroyOnLoad, and any later copy destroys itself in Awake. Update stops the music while the
 * scene named Level2 is loaded and starts it again once another scene is loaded.
 */
using UnityEngine;

public class MenuMusic : MonoBehaviour {

    private static bool AudioPlaying;
    /// <summary>
    /// Static, so every copy created by a scene reload sees that the first instance already exists.
    /// </summary>
    private static bool spawned = false;

	// Use this for initialization
	void Awake ()
    {
        GetComponent<AudioSource>().Play();
        if (!spawned)
        {
            spawned = true;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
	}

    // Update is called once per frame
    void Update()
    {
        if(Application.loadedLevelName == "Level2")
        {
            GetComponent<AudioSource>().Stop();
            // Clearing AudioPlaying lets the next scene that is not Level2 call Play once, without
            // calling it every frame.
            AudioPlaying = false;
        }
        else if(!AudioPlaying && Application.loadedLevelName != "Level2")
        {
            GetComponent<AudioSource>().Play();
            AudioPlaying = true;
        }
    }
}
