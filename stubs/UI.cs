// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems): the widgets keep their values, nothing is drawn.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Slider : EventSystems.UIBehaviour
    {
        public float value;
    }
}
