using UnityEngine;
using TMPro;

public class UIObject : MonoBehaviour
{
    public TMP_Text itemInfoTextArea;
    public TMP_Text itemNameTextArea;

    public bool startWithControl = true;

    private bool hasControl;
    private bool buttonDown;

    protected virtual void Start()
    {
        if (this.startWithControl)
        {
            this.SetControl(true);
        }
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
        if (!this.anyMenuButtonHeld())
        {
            this.SetButtonDown(false);
        }

        if (!this.HasControl() || this.IsButtonDown())
        {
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
        else if (Buttons.Tapped("MenuOk"))
        {
            this.SetButtonDown(true);
            this.onClickEvent();
        }
    }

    private bool anyMenuButtonHeld()
    {
        return Buttons.Held("Left") || Buttons.Held("Right") || Buttons.Held("Up") || Buttons.Held("Down")
            || Buttons.Held("M_Left") || Buttons.Held("M_Right") || Buttons.Held("M_Up") || Buttons.Held("M_Down")
            || Buttons.Held("MenuOk") || Buttons.Held("MenuBack");
    }

    /// <summary>
    /// Gaining control latches the buttons, so a press still held from the one who gave it does nothing here.
    /// </summary>
    public void SetControl(bool value)
    {
        this.hasControl = value;
        if (value)
        {
            this.SetButtonDown(true);
        }
    }

    protected bool HasControl()
    {
        return this.hasControl && this.isActiveAndEnabled;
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
