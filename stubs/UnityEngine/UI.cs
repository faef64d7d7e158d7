// Stand-in for the game engine: the UI components (plain state holders).
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(0.196f, 0.196f, 0.196f, 1f);
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
    }

    public class Button : Behaviour
    {
        /// <summary>
        /// All three colors are white here, whereas Unity's defaults make highlighted and pressed
        /// slightly darker greys.
        /// </summary>
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = Color.white,
            pressedColor = Color.white,
        };
        public bool interactable { get; set; } = true;
    }

    // like the engine, a change of value, from code or from the user, calls the "On Value Changed" the host wired
    public class Toggle : Behaviour
    {
        bool on;
        /// <summary>
        /// A plain delegate that receives no value here, while Unity's event passes the new bool to
        /// its listeners.
        /// </summary>
        public System.Action onValueChanged;

        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged?.Invoke(); }
        }
    }

    public class Slider : Behaviour
    {
        float min = 0f, max = 1f, current = 0f;
        public System.Action onValueChanged;

        public float minValue
        {
            get { return min; }
            set { min = value; this.value = current; }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; this.value = current; }
        }

        public float value
        {
            get { return current; }
            set
            {
                float clamped = value < min ? min : value > max ? max : value;
                if (clamped == current) return;
                current = clamped;
                onValueChanged?.Invoke();
            }
        }
    }

    public class Scrollbar : Behaviour
    {
        public float value { get; set; }
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }
}
