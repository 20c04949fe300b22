// Stand-in for Unity's UI modules (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement):
// texts and images keep what they are given; the pointer is over a UI element when the host says so.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
		public float fillAmount = 1;
		public bool raycastTarget = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();
		public bool IsPointerOverGameObject() => Engine.pointerOverUI;
	}
}

// MoveCamera names this namespace and uses nothing in it.
namespace UnityEngine.SceneManagement { }
