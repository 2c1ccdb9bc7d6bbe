// Stand-in for the Unity engine's UI: texts, images and input fields keep their values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class InputField : Component
    {
        public string text = string.Empty;
    }
}
