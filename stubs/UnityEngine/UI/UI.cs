// Stand-in for Unity's UI components Text and Image: only the members the game's scripts call.
namespace UnityEngine.UI {

	public class Text : Component {

		public string text = "";
		public Color color;
		public int fontSize = 14;
	}

	public class Image : Component {

		public Sprite sprite;
	}
}
