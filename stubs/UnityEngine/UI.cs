// Stand-in for Unity's UI (UnityEngine.UI) and TextMesh Pro: components that hold what they show.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Material material;
        public float fillAmount = 1;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
