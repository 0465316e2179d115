/*
 * Spawn creates a copy of prefab at this object's position and rotation.
 */
using UnityEngine;

public class SignalSpawner : MonoBehaviour
{
    public GameObject prefab;

    public void Spawn()
    {
        Instantiate(prefab, transform.position, transform.rotation);
    }
}
