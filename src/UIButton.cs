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

    public UIObject menu;                  // the menu this button reports its clicks to

    void Start()
    {
        Button button = GetComponent<Button>();
        if (button)
        {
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

    public void Click()
    {
        if (!menu)
        {
            menu = GetComponentInParent<UIObject>();
        }
        if (menu)
        {
            menu.GotClicked(this);
        }
    }
}
