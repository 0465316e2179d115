/*
 * Advances a triggered NPCCharacter through its lines by itself, waiting a hold time before each
 * NextLine call. Once the character reports completion, it turns on activateObjects a single time.
 */
using UnityEngine;

public class NPCAutoTalk : MonoBehaviour
{
    public float holdTime = 1;
    public float[] holdTimeSpecific;

    private NPCCharacter npcCharacter;
    /// <summary>
    /// Count of lines advanced so far, used to pick the per-line hold time.
    /// </summary>
    private int index;
    private float timer;
    
    /// <summary>
    /// When set, the hold timer only runs after the current speech bubble has finished showing its
    /// text.
    /// </summary>
    public bool fromEndOfText;

    public GameObject[] activateObjects;
    /// <summary>
    /// Stops the activation from repeating on later frames after completion.
    /// </summary>
    private bool didFinish;

    // Start is called before the first frame update
    void Start()
    {
        npcCharacter = GetComponent<NPCCharacter>();
    }

    // Update is called once per frame
    void Update()
    {
        if (npcCharacter)
        {
            if (!npcCharacter.IsCompleted() && npcCharacter.IsTriggered() && canGo())
            {
                // The timer returns to zero after each advance, so every line waits its full hold
                // time.
                if (timer < getHoldTime()) timer += Time.deltaTime;

                if (timer >= getHoldTime())
                {
                    npcCharacter.NextLine();
                    index++;
                    timer = 0;
                }
            }
            else
            {
                if (npcCharacter.IsCompleted())
                {
                    if (!didFinish)
                    {
                        didFinish = true;

                     
                        if (activateObjects.Length > 0)
                        {
                            for (int i = 0; i < activateObjects.Length; i++)
                            {
                                if (activateObjects[i] != null)
                                {
                                    activateObjects[i].SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    bool canGo()
    {
        if (fromEndOfText)
        {
            if (npcCharacter.IsCurrentSpeechBubbleFinished())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Uses holdTimeSpecific[index] while index is in range, else holdTime; with {2, 0.5} and
    /// holdTime 1 the waits are 2, then 0.5, then 1 for every later line.
    /// </summary>
    float getHoldTime()
    {
        if (holdTimeSpecific.Length > 0 && index < holdTimeSpecific.Length)
        {
            return holdTimeSpecific[index];
        }
        else
        {
            return holdTime;
        }
    }
}
