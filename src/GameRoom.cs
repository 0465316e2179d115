using UnityEngine;

/// <summary>
/// A room of a level: its trigger marks it as the current room when the player enters.
/// Objects spawned in the room are put under its contents.
/// </summary>
public class GameRoom : MonoBehaviour
{
    public static GameRoom currentRoom;

    public GameObject contents;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("Enter room: " + name);
            currentRoom = this;
        }
    }

    void OnDestroy()
    {
        if (currentRoom == this)
        {
            currentRoom = null;
        }
    }
}
