// Stand-in for the engine's UI library (UnityEngine.UI): graphics hold their color/text, a button invokes
// its listeners, and LayoutUtility measures preferred heights by a simple rule (see GetPreferredHeight).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    // Reduced to what the layout measure reads; other stand-ins (text meshes) may implement it too.
    public interface ILayoutElement
    {
        float preferredHeight { get; }
    }

    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic, ILayoutElement
    {
        private string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;

        // No font here: one line per line break, each fontSize * lineSpacing high.
        public virtual float preferredHeight => m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * fontSize * lineSpacing;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        private int eventOwner;

        // Instantiate copies a button field by field; the copy takes its own event, with the same listeners.
        public ButtonClickedEvent onClick
        {
            get
            {
                if (eventOwner != GetInstanceID()) { m_OnClick = m_OnClick.copy<ButtonClickedEvent>(); eventOwner = GetInstanceID(); }
                return m_OnClick;
            }
            set { m_OnClick = value; eventOwner = GetInstanceID(); }
        }
    }

    public static class LayoutUtility
    {
        // Rule: the largest preferredHeight of the layout elements (e.g. Text) on the rect itself; failing those, the sum
        // of its active child rects' heights (a vertical layout without spacing); failing those, its own height.
        public static float GetPreferredHeight(RectTransform rect)
        {
            float best = -1f;
            foreach (Component c in rect.GetComponents<Component>())
                if (c is ILayoutElement e && (!(c is Behaviour b) || b.enabled) && e.preferredHeight > best) best = e.preferredHeight;
            if (best >= 0f) return best;

            float sum = 0f;
            bool any = false;
            for (int i = 0; i < rect.childCount; i++)
            {
                if (rect.GetChild(i) is RectTransform child && child.gameObject.activeSelf)
                {
                    sum += child.sizeDelta.y;
                    any = true;
                }
            }
            return any ? sum : rect.sizeDelta.y;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners = new List<UnityAction>(listeners) { call }; }
        public void Invoke() { foreach (UnityAction a in listeners) a(); }
        internal T copy<T>() where T : UnityEvent, new() => new T { listeners = listeners };
    }
}
