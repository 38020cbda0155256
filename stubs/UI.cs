// Plain stand-in for Unity's UI: the fields of Image, Text and InputField that src/ and the example
// use. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text;
    }

    public class InputField : Component
    {
        public string text = string.Empty;
        public Image image;
    }
}
