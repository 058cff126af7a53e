// Stand-in for the Unity engine: the UI components and the touch interface; no screen, they hold their values.
namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : Behaviour {
		public string text;
	}
}

namespace UnityEngine.EventSystems {

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public class PointerEventData {
	}
}
