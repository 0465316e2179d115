using UnityEngine;
using TMPro;

public class UIPrompt : UIObject
{
    public string id;                 // passed to the menu's Close(id, value) and names the question's text lines
    public UIMenu menu;
    public UIButton buttonYes;
    public UIButton buttonNo;
    public TMP_Text questionText;

    private UIButton selected;

    void Awake()
    {
        this.startWithControl = false;
    }

    /// <summary>
    /// Shows the prompt with "No" selected; value: take the control from the menu.
    /// </summary>
    public void GainFocus(bool value)
    {
        gameObject.SetActive(true);
        if (!menu)
        {
            menu = GetComponentInParent<UIMenu>();
        }

        if (questionText)
        {
            string[] lines = DialogueManager.GetLines(id);
            if (lines != null)
            {
                questionText.font = DialogueManager.GetCurrentFont();
                questionText.text = string.Join("", lines);
            }
        }

        select(buttonNo);
        SetControl(true);
        if (value && menu)
        {
            menu.SetControl(false);
        }
    }

    /// <summary>
    /// Hides the prompt; value: give the control back to the menu.
    /// </summary>
    public void LoseFocus(bool value)
    {
        SetControl(false);
        if (value && menu)
        {
            menu.SetControl(true);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closed from outside (the menu is closing): hidden without an answer, the control stays where it is.
    /// </summary>
    public void ForceClosed()
    {
        SetControl(false);
        gameObject.SetActive(false);
    }

    private void select(UIButton button)
    {
        if (selected)
        {
            selected.DeHighlight();
        }
        selected = button;
        if (selected)
        {
            selected.Highlight();
        }
    }

    private void answer(bool value)
    {
        Debug.Log("Prompt " + id + ": " + value);
        if (menu)
        {
            menu.Close(id, value);
        }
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
