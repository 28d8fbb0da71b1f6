// Stand-in for Unity's UnityEngine.UI: Text, Image and InputField hold what they would show; nothing
// is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
