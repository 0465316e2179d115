using UnityEngine;

/// <summary>
/// Marks something the hookshot can grab; the player is pulled to the hit point plus offset.
/// </summary>
public class HookshotPost : MonoBehaviour
{
    public Vector3 offset;
}
