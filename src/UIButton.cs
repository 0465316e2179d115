/*
 * Relays menu navigation calls to events set in the inspector, and sends a Unity Button click to
 * the enclosing UIObject menu instead of calling Action itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIButton : MonoBehaviour
{
    public bool canClickAction = true;     // a mouse click also runs the action

    public UnityEvent onHighlight = new UnityEvent();
    public UnityEvent onDeHighlight = new UnityEvent();
    public UnityEvent onLeft = new UnityEvent();
    public UnityEvent onRight = new UnityEvent();
    public UnityEvent onAction = new UnityEvent();

    void Start()
    {
        Button button = GetComponent<Button>();
        if (button)
        {
            // The Button must be on this same object; without one, clicks never reach the menu.
            button.onClick.AddListener(Click);
        }
    }

    public void Highlight()
    {
        onHighlight.Invoke();
    }

    public void DeHighlight()
    {
        onDeHighlight.Invoke();
    }

    public void Left()
    {
        onLeft.Invoke();
    }

    public void Right()
    {
        onRight.Invoke();
    }

    public void Action()
    {
        Debug.Log("UIButton action: " + name);
        onAction.Invoke();
    }

    // A click reports to the menu the button is in.
    public void Click()
    {
        // The search starts at this object and goes upward, so the nearest UIObject decides what
        // the click does.
        UIObject menu = GetComponentInParent<UIObject>();
        if (menu)
        {
            menu.GotClicked(this);
        }
    }
}
