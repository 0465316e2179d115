/*
 * DivertMessage sends the named message to target.
 */
using UnityEngine;

public class MessageDiverter : MonoBehaviour
{
    public string message;
    public GameObject target;

    public void DivertMessage()
    {
        target.SendMessage(message);
    }
}
