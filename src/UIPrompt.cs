using UnityEngine;

public class UIPrompt : UIObject
{
    public string id;                 // passed to the menu's Close(id, value)
    public UIMenu menu;
    public UIButton buttonYes;
    public UIButton buttonNo;

    private UIButton selected;

    /// <summary>
    /// Shows the prompt with "No" selected; value: it takes the control from the menus.
    /// </summary>
    public void GainFocus(bool value)
    {
        gameObject.SetActive(true);
        select(buttonNo);
        // The press that opened the prompt does not answer it.
        SetButtonDown(true);
        if (value)
        {
            focus = this;
        }
    }

    /// <summary>
    /// Hides the prompt; value: the control goes back to the menus.
    /// </summary>
    public void LoseFocus(bool value)
    {
        if (value && focus == this)
        {
            focus = null;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closed from outside (the menu is closing): hidden without an answer.
    /// </summary>
    public void ForceClosed()
    {
        LoseFocus(true);
    }

    private void select(UIButton button)
    {
        if (selected)
        {
            selected.DeHighlight();
        }
        selected = button;
        selected.Highlight();
    }

    private void answer(bool value)
    {
        Debug.Log("Prompt " + id + ": " + value);
        menu.Close(id, value);
    }

    protected override void onLeftEvent()
    {
        select(buttonYes);
        SoundEngine.Event("MenuNavigation", gameObject);
    }

    protected override void onRightEvent()
    {
        select(buttonNo);
        SoundEngine.Event("MenuNavigation", gameObject);
    }

    protected override void onClickEvent()
    {
        answer(selected == buttonYes);
    }

    public override void GotClicked(UIButton button)
    {
        if (button == buttonYes || button == buttonNo)
        {
            select(button);
            answer(button == buttonYes);
        }
    }
}
