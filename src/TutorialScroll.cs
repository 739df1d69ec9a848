/*
 * A pickup: when an object tagged "Arthur" enters its trigger, it asks the TutorialManager for the
 * blueprint message and destroys itself.
 */
using UnityEngine;

public class TutorialScroll : MonoBehaviour
{
	private TutorialManager tutorialManager;

	void Awake()
	{
		tutorialManager = GameObject.FindWithTag("TutorialManager").GetComponent<TutorialManager>();
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Arthur")
        {
			tutorialManager.TriggerBluePrintMessage();
			Destroy(this.gameObject);
        }
    }
}
