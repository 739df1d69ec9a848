/*
 * Drives the overworld map. Start marks level 0 as unlocked, finds the highest unlocked level as
 * mapIndex and shows the map button for each unlocked level. The map is drawn as two layered
 * RawImages. When another class sets changeMap, the cross-fade layer shows the previous map and
 * FadeOut lowers its alpha each frame, then Update swaps the textures and resets the alpha.
 * SelectLevel stores the chosen level in PlayerPrefs and shows that level's button, selector and
 * star display.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OverWorld : MonoBehaviour {

    public Texture[] changingBackground;
    public GameObject[] levelButtonsMap;

    private RawImage rawImageBack;
    private RawImage rawImageCrossFade;

    
    
    public GameObject mapBackgroundLayer;
    public GameObject mapCrossFadeLayer;
    /// <summary>
    /// This much alpha is removed each frame, so a fade from fully opaque takes about 50 frames.
    /// </summary>
    private float fade = 0.02f;
    /// <summary>
    /// Set outside this class. Start uses it and clears it.
    /// </summary>
    public static bool changeMap;
   /// <summary>
   /// Raised by FadeOut when the fade finishes, then handled and cleared by Update.
   /// </summary>
   private bool startFade;

    private const int NUM_LEVELS = 3;
    private const int NUM_STARS = 3;

    public GameObject[] levelButtons;
    public GameObject[] achievementPosition;
    public Texture2D[] levelUnlockedImages;
    public Texture2D[] levelLockedImages;
    public GameObject[] levelSelector;
    public GameObject StarAchievement;
    public GameObject[] GoldStars;
    public GameObject[] BlackStars;

    public enum LevelSelected
    {
        Farm,
        Transitional,
        Forest
    };
    /// <summary>
    /// Holds the index of the highest unlocked level, found in Start.
    /// </summary>
    public static int mapIndex = 0;

	// Use this for initialization
	void Start ()
    {
        // Level 0 is written as unlocked before the scan, so mapIndex is at least 0 and button 0
        // is always shown.
        PlayerPrefs.SetInt("UnlockForLevel" + 0, 1);

        // Every selector is hidden first, and mapIndex ends at the last unlocked i. With levels 0
        // and 2 unlocked it is 2.
        for(int i = 0; i < NUM_LEVELS; i++)
        {
            levelSelector[i].SetActive(false);

            if(PlayerPrefs.GetInt("UnlockForLevel" + i) == 1)
            {
                mapIndex = i;
                levelButtonsMap[i].SetActive(true);
            }
        }
        rawImageBack = mapBackgroundLayer.GetComponent<RawImage>();
        rawImageCrossFade = mapCrossFadeLayer.GetComponent<RawImage>();

        // This branch reads mapIndex - 1, so it needs level 1 or higher to be unlocked. The
        // previous map fades away to reveal the current one.
        if(changeMap)
        {
            rawImageBack.texture = changingBackground[mapIndex];
            rawImageCrossFade.texture = changingBackground[(mapIndex - 1)];
            StartCoroutine(FadeOut(fade));
            levelSelector[mapIndex].SetActive(true);
            changeMap = false;
        }
        else
        {
            // Without a fade, the cross-fade layer shows the current map and the back layer holds
            // the next one, or the current map again when mapIndex is the last level. For example,
            // mapIndex 1 puts map 2 on the back layer.
            if((mapIndex + 1) == NUM_LEVELS)
            {
                rawImageBack.texture = changingBackground[mapIndex];
            }
            else
            {
                rawImageBack.texture = changingBackground[(mapIndex + 1)];
            }
            levelSelector[mapIndex].SetActive(true);
            rawImageCrossFade.texture = changingBackground[mapIndex];
        }

        Time.timeScale = 1;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // After a fade, the textures are set to the same layout Start uses without a fade, and the
        // alpha is restored.
        if (startFade)
        {
            print(mapIndex);
            rawImageCrossFade.texture = changingBackground[mapIndex];
            if ((mapIndex + 1) < NUM_LEVELS)
            {
                rawImageBack.texture = changingBackground[(mapIndex + 1)];
            }
            else
            {
                rawImageBack.texture = changingBackground[mapIndex];
            }
            resetCrossFade();
            startFade = false;
        }
	}

    public void StarAchievementDisplay()
    {
        // The level is read from the preference, so SelectLevel has to store it before this runs.
        int level = PlayerPrefs.GetInt("SelectedLevel");

        int starCounter = PlayerPrefs.GetInt("StarsForLevel" + level);

        // The first starCounter slots show gold stars and the rest show black ones. A count of 1
        // gives one gold star and two black.
        for(int i = 0; i < NUM_STARS; i++)
        {
            if(i < starCounter)
            {
                GoldStars[i].SetActive(true);
                BlackStars[i].SetActive(false);
            }
            else
            {
                GoldStars[i].SetActive(false);
                BlackStars[i].SetActive(true);
            }
        }        
    }

    public void SelectLevel(int level)
    {
        PlayerPrefs.SetInt("SelectedLevel", level);

        // For an unlocked level, the star panel is moved to the button's x and z and to the y of
        // that level's achievement anchor.
        if(PlayerPrefs.GetInt("UnlockForLevel" + level) == 1)
        {
            levelButtons[level].GetComponent<RawImage>().texture = levelUnlockedImages[level];
            StarAchievement.transform.position = new Vector3(levelButtons[level].transform.position.x, achievementPosition[level].transform.position.y, levelButtons[level].transform.position.z);
            StarAchievement.SetActive(true);
            StarAchievementDisplay();
        }
        else
        {
            levelButtons[level].GetComponent<RawImage>().texture = levelLockedImages[level];
            StarAchievement.SetActive(false);
        }

        // Only the chosen level's button and selector stay active afterwards.
        for(int i = 0; i < NUM_LEVELS; i++)
        {
            if(i == level)
            {
                levelButtons[i].SetActive(true);
                levelSelector[i].SetActive(true);
            }
            else
            {
                levelButtons[i].SetActive(false);
                levelSelector[i].SetActive(false);
            }
        }
    }

    public void ResetSelect()
    {
        for(int i = 0; i < NUM_LEVELS; i++)
        {
            levelButtons[i].SetActive(false);
            levelSelector[i].SetActive(false);
        }
    }

    /// <summary>
    /// Each frame takes fadeAmount off the alpha until it reaches 0 or below, then raises startFade
    /// for Update.
    /// </summary>
    public IEnumerator FadeOut(float fadeAmount)
    {
        while (rawImageCrossFade.color.a > 0)
        {
            Color newColor = rawImageCrossFade.color;
            newColor.a -= fadeAmount;
            rawImageCrossFade.color = newColor;

            yield return null;
        }

        startFade = true;
    }

    public void resetCrossFade()
    {
        // Only the alpha is changed, so the layer keeps its tint.
        Color resetCrossFade = rawImageCrossFade.color;
        resetCrossFade.a = 1;
        rawImageCrossFade.color = resetCrossFade;
    }
}
