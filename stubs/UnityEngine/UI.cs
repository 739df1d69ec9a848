// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, RectTransform): data only;
// the host reads what the scripts wrote and calls the drag handlers as the event system would.
namespace UnityEngine
{
	public class RectTransform : Component
	{
		public Vector2 anchorMin, anchorMax, offsetMin, offsetMax, anchoredPosition;
	}
}

namespace UnityEngine.UI
{
	public class RawImage : Behaviour
	{
		public Texture texture;
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public float fillAmount = 1;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}

	public class Scrollbar : Behaviour
	{
		public float value;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
