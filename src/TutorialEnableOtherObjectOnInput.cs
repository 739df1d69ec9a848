using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialEnableOtherObjectOnInput : MonoBehaviour, IDragHandler
{
	public GameObject[] objectsAffected;
	public bool enable, onTap, onDrag;
	
	void OnMouseUp()
	{
		if(onTap)
		{
			EnableDisableOtherObjects();
		}
	}

	public void OnDrag(PointerEventData data)
	{
		if(onDrag)
		{
			EnableDisableOtherObjects();
		}
	}

	private void EnableDisableOtherObjects()
	{
		foreach (GameObject objectAffected in objectsAffected)
		{
			objectAffected.SetActive(enable);
		}
		// Disables this component after the first trigger, though Unity still calls OnMouseUp and
		// OnDrag on disabled components.
		enabled = false;
	}
}
