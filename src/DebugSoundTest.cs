using UnityEngine;

public class DebugSoundTest : MonoBehaviour
{
    public string stateId;
    
    public string[] states;
    
    private bool button;

    /// <summary>
    /// Starts at -1, which is not a valid position in states.
    /// </summary>
    private int index = -1;

    /// <summary>
    /// Unity calls this each frame; its empty body does nothing.
    /// </summary>
    private void Update() {
    }
}
