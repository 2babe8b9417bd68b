// Stand-in for the Unity engine (UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button; and
// UnityEngine.CanvasGroup): plain, written from the game's calls; no engine code. It keeps state and draws nothing.
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Fades and groups UI elements; only keeps its alpha.</summary>
    public class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;

        /// <summary>0 to 1.</summary>
        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of the drawn UI elements: a colour, white until set.</summary>
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        /// <summary>Its object's transform, a RectTransform for UI objects.</summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        string value = "";

        public virtual string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        /// <summary>0 to 1; 1 until set.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        /// <summary>What a click on the button does (the host's click calls it): onClick runs when the button is
        /// enabled on an active object and interactable. True when it ran.</summary>
        internal bool Press()
        {
            if (!isActiveAndEnabled || !interactable || clicked == null) return false;
            clicked.Invoke();
            return true;
        }
    }
}
