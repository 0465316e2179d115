using UnityEngine;

/// <summary>
/// Senses whether there is ground under the object.
/// </summary>
public class GroundSensor : MonoBehaviour
{
    public float distance = 1f;
    public LayerMask groundLayers = ~0;
    public bool grounded;

    void FixedUpdate()
    {
        grounded = Physics.Linecast(transform.position + Vector3.up * 0.1f, transform.position + Vector3.down * distance, groundLayers);
    }
}
