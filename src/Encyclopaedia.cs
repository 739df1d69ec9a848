/*
 * Pages through an illustrated guide by showing pairs of textures taken from backgrounds and
 * information at the same index. The arrow handlers only change the index and raise a flag. Update
 * then applies the page on the next frame, scrolls back to the top and sets which arrows can be
 * clicked. Escape goes back to the main menu, and Start logs the screen view to Google Analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class Encyclopaedia : MonoBehaviour {

    public GameObject rightArrow;
    public GameObject leftArrow;
    public GameObject content;
    public GameObject background;
    public Scrollbar scroll;
    public Texture[] backgrounds;
    public Texture[] information;

    private RawImage rawBack;
    private RawImage rawInfo;
    /// <summary>
    /// This indexes both texture arrays, so they need at least as many entries as there are pages.
    /// </summary>
    private int index;

    private bool changeScreen;

    public GameObject GATracker;
    private GoogleAnalyticsV3 GAScript;

    void Start () 
    {
        scroll.value = 1;
        index = 0;
        changeScreen = false;

        rawBack = background.GetComponent<RawImage>();
        rawInfo = content.GetComponent<RawImage>();
        leftArrow.GetComponent<Button>().interactable = false;

        // The first page shows its content stretched to double height, and every other page uses
        // normal scale.
        content.transform.localScale = new Vector3(1,2,1);

        rawBack.texture = backgrounds[index];
        rawInfo.texture = information[index];

        GAScript = GATracker.GetComponent<GoogleAnalyticsV3>();
        
        GAScript.LogScreen("Viewing Encyclopaedia");
	}
    

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) { backToMenu(); }
       

	    if(changeScreen)
        {
            // A scrollbar value of 1 puts the view at the top, so each new page opens from its
            // start.
            scroll.value = 1;

            rawBack.texture = backgrounds[index];
            rawInfo.texture = information[index];
            
            // The last page is tested before page 0. Disabling the arrow at either end is the only
            // thing that keeps index inside the arrays, because moveRight and moveLeft do no
            // bounds checks.
            if (index == (backgrounds.Length-1))
            {
               
                leftArrow.GetComponent<Button>().interactable = true;
                rightArrow.GetComponent<Button>().interactable = false;
            }
            else if ( index == 0)
            {
                // Coming back to page 0 brings back the double-height scale that moveRight
                // removed.
                content.transform.localScale = new Vector3(1, 2, 1);
                leftArrow.GetComponent<Button>().interactable = false;
                rightArrow.GetComponent<Button>().interactable = true;
            }
            else
            {
                
                leftArrow.GetComponent<Button>().interactable = true;
                rightArrow.GetComponent<Button>().interactable = true;
            }
            
            changeScreen = false;
        }
        
	}

    public void moveRight()
    {
       
        index++;
        // Every page after the first uses unit scale. Update restores the stretch when index
        // returns to 0.
        content.transform.localScale = new Vector3(1, 1, 1);
        changeScreen = true;
    }

    public void moveLeft()
    {
        
        index--;
        changeScreen = true;
    }

    public void backToMenu()
    {
        Application.LoadLevel("SceneMainMenu");
    }


}
