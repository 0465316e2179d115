using UnityEngine;
using TMPro;

public class NPCCharacter : MonoBehaviour
{
    public string dialogueId;                 // the NPC's lines in the dialogue table
    public GameObject speechBubble;
    public TMP_Text speechText;
    public float charactersPerSecond = 40f;   // how fast a line is typed into the bubble

    private string[] lines = new string[0];
    private int lineIndex;
    private float shownCharacters;
    private bool triggered;

    void Start()
    {
        if (speechBubble)
            speechBubble.SetActive(false);
    }

    // The player walking up to the NPC starts the talk.
    void OnTriggerEnter(Collider other)
    {
        if (!triggered && other.CompareTag("Player"))
        {
            Trigger();
        }
    }

    public void Trigger()
    {
        Debug.Log("NPC talk: " + dialogueId);
        triggered = true;
        lines = DialogueManager.GetLines(dialogueId);
        if (lines == null)
            lines = new string[0];

        if (speechText)
            speechText.font = DialogueManager.GetCurrentFont();

        lineIndex = -1;
        NextLine();
    }

    void Update()
    {
        if (triggered && lineIndex < lines.Length)
        {
            shownCharacters += charactersPerSecond * Time.deltaTime;
            if (speechText)
                speechText.text = lines[lineIndex].Substring(0, Mathf.Min(lines[lineIndex].Length, (int)shownCharacters));
        }
    }

    public bool IsTriggered()
    {
        return triggered;
    }

    public bool IsCompleted()
    {
        return triggered && lineIndex >= lines.Length;
    }

    public bool IsCurrentSpeechBubbleFinished()
    {
        return lineIndex < lines.Length && shownCharacters >= lines[lineIndex].Length;
    }

    /// <summary>
    /// Shows the next line, or closes the bubble after the last one.
    /// </summary>
    public void NextLine()
    {
        lineIndex++;
        shownCharacters = 0;
        if (speechText)
            speechText.text = "";
        if (speechBubble)
            speechBubble.SetActive(lineIndex < lines.Length);
    }
}
