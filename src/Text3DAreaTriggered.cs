using UnityEngine;
using TMPro;

public class Text3DAreaTriggered : MonoBehaviour
{
    public GameObject textObject;     // the 3D text shown in the world
    public TMP_Text text;
    public string textId;             // its lines in the dialogue table

    private bool ended;

    void Start()
    {
        textObject.SetActive(false);
    }

    public void Trigger()
    {
        if (ended)
            return;

        if (text && textId != "")
        {
            string[] lines = DialogueManager.GetLines(textId);
            if (lines != null)
            {
                text.font = DialogueManager.GetCurrentFont();
                text.spriteAsset = ControllerIcons.GetSpriteAsset();
                text.text = ControllerIcons.ParseString(string.Join("", lines));
            }
        }
        textObject.SetActive(true);
    }

    /// <summary>
    /// Hides the text for good.
    /// </summary>
    public void End()
    {
        ended = true;
        textObject.SetActive(false);
    }
}
