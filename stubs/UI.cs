// Stand-in for Unity's UI types (Font, TextAsset, UnityEngine.UI, UnityEngine.Events).
// This is not the Unity engine or its UI library: only the plain state the game scripts read and write.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    // In UnityEngine itself (not UnityEngine.UI), as in Unity.
    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }

        // Host-side: a new event with the same listeners (for copies of a component).
        internal void CopyListenersTo(UnityEvent other) { other.listeners.AddRange(listeners); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text;
        public Font font;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        float fill = 1f;
        public Color color = Color.white;

        // Kept within 0..1, as Unity does.
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
            pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
            disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
        };
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        protected internal override Component CloneComponent()
        {
            var copy = (Button)base.CloneComponent();
            copy.onClick = new ButtonClickedEvent();
            onClick.CopyListenersTo(copy.onClick);
            return copy;
        }
    }
}
