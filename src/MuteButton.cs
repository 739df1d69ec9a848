/*
 * Mutes or unmutes all audio. ToggleMute flips a static flag, and every frame Update applies that
 * flag to AudioListener.volume, either 0 or 1, and shows the matching button texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour {

    public Texture muteOn;
    public Texture muteOff;

    private RawImage rawImage;

    /// <summary>
    /// Static, so every MuteButton instance shares one mute state.
    /// </summary>
    public static bool MuteAllSound = false;
	// Use this for initialization
	void Start ()
    {
        rawImage = GetComponent<RawImage>();
	
	}

    // Update is called once per frame
    void Update()
    {
        if (MuteAllSound)
        {
            rawImage.texture = muteOn;
            AudioListener.volume = 0f;
        }
        else
        {
            rawImage.texture = muteOff;
            AudioListener.volume = 1f;
        }
    }

    public void ToggleMute()
    {
        MuteAllSound = !MuteAllSound;
    }
}
