using UnityEngine;

/// <summary>
/// Turns a character about the y axis. The character turns its back to dir: dir points from what it
/// faces towards the character (Betty passes the vector from the player to her, or back along her dash).
/// </summary>
public class CharacterMovementControl : MonoBehaviour
{
    private float angle;

    public void initAngle()
    {
        angle = transform.eulerAngles.y;
    }

    /// <summary>
    /// Turns by the fraction speed of the way to the target angle, at most maxAngle degrees this step.
    /// </summary>
    public void UpdateRotation(float speed, Vector3 dir, float maxAngle)
    {
        float target = Mathf.Atan2(-dir.x, -dir.z) * Mathf.Rad2Deg;
        float step = Mathf.Clamp(Mathf.DeltaAngle(angle, target) * Mathf.Clamp01(speed), -maxAngle, maxAngle);

        angle += step;
        transform.rotation = Quaternion.Euler(0, angle, 0);
    }
}
