using UnityEngine;

/// <summary>
/// Marks an object that senses the ground; the bullets that carry one fetch it.
/// </summary>
public class GroundSensor : MonoBehaviour
{
}
