using UnityEngine;
using TMPro;

public class ContextSensitiveMenu : MonoBehaviour
{
    public TMP_Text textArea;

    /// <summary>
    /// Shows the help text of the highlighted entry, with its button tags turned into the current controller's icons.
    /// </summary>
    public void UpdateText(string text)
    {
        textArea.font = DialogueManager.GetCurrentFont();
        textArea.spriteAsset = ControllerIcons.GetSpriteAsset();
        textArea.text = ControllerIcons.ParseString(text);
    }
}
