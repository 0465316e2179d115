using UnityEngine;
using TMPro;

public class UIObject : MonoBehaviour
{
    public TMP_Text itemInfoTextArea;
    public TMP_Text itemNameTextArea;

    // A prompt that has taken the control from the menus, if any.
    protected static UIObject focus;

    private bool buttonDown;

    // A press still held when the menu starts does nothing here.
    protected virtual void Start()
    {
        this.SetButtonDown(true);
    }

    protected virtual void Update()
    {
        // FixedUpdate stops while the game is paused, so the menu input runs from here then.
        if (Time.timeScale <= 0)
        {
            this.FixedUpdate();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (!Buttons.Held("MenuOk") && !Buttons.Held("MenuBack"))
        {
            this.SetButtonDown(false);
        }

        // Without the control a press is latched, so it does nothing once the control comes back.
        if (!this.HasControl())
        {
            this.SetButtonDown(true);
            return;
        }

        if (Buttons.Tapped("Left") || Buttons.Tapped("M_Left"))
        {
            this.onLeftEvent();
        }
        else if (Buttons.Tapped("Right") || Buttons.Tapped("M_Right"))
        {
            this.onRightEvent();
        }
        else if (Buttons.Tapped("Up") || Buttons.Tapped("M_Up"))
        {
            this.onUpEvent();
        }
        else if (Buttons.Tapped("Down") || Buttons.Tapped("M_Down"))
        {
            this.onDownEvent();
        }
        else if (Buttons.Tapped("MenuOk") && !this.IsButtonDown())
        {
            this.SetButtonDown(true);
            this.onClickEvent();
        }
    }

    protected bool HasControl()
    {
        return this.isActiveAndEnabled && (focus == null || focus == this);
    }

    protected bool IsButtonDown()
    {
        return this.buttonDown;
    }

    protected void SetButtonDown(bool value)
    {
        this.buttonDown = value;
    }

    protected virtual void onLeftEvent()
    {
    }

    protected virtual void onRightEvent()
    {
    }

    protected virtual void onUpEvent()
    {
    }

    protected virtual void onDownEvent()
    {
    }

    protected virtual void onClickEvent()
    {
    }

    public virtual void GotClicked(UIButton button)
    {
        if (button.canClickAction)
        {
            button.Action();
        }
    }
}
