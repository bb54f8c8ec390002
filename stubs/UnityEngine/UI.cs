// Stand-in for the Unity engine: the UI components that src/ uses.
namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Button : Component {
	}
}
