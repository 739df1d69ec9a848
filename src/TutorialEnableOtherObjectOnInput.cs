using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialEnableOtherObjectOnInput : MonoBehaviour, IDragHandler
{
	public GameObject[] objectsAffected;
	public bool enable, onTap, onDrag;
	
	void OnMouseUp()
	{
		if(onTap && enabled)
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
		// Disables this component after the first trigger. Unity still sends OnMouseUp to a disabled
		// component, so OnMouseUp checks enabled; the event system sends OnDrag to enabled ones only.
		enabled = false;
	}
}
