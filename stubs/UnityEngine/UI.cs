// A plain stand-in for the game engine's API: the UI components, which hold their values and call
// their listeners; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;

        public TextGenerator cachedTextGenerator
        {
            // Lays out anew on every read; Unity's generator stays cached from the last layout.
            get { return new TextGenerator(text, fontSize); }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    /// <summary>Calls onValueChanged only when isOn changes.</summary>
    public class Toggle : Selectable
    {
        private bool _isOn;
        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) { return; }
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Setting text calls onValueChanged; the host calls onEndEdit when typing ends.</summary>
    public class InputField : Selectable
    {
        public enum ContentType { Standard, IntegerNumber }
        public enum LineType { SingleLine }
        public enum InputType { Standard }
        public enum CharacterValidation { None, Integer }

        private string _text = string.Empty;
        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();

        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public InputType inputType { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public CharacterValidation characterValidation { get; set; }

        public string text
        {
            get { return _text; }
            set
            {
                // Fires even when the text is unchanged and applies no validation; Unity's
                // InputField returns early on an unchanged value.
                _text = value ?? string.Empty;
                onValueChanged.Invoke(_text);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
