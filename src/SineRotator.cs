/*
 * Swings this object about its Z axis between minus and plus maxAngle degrees, driven by unscaled
 * time so timeScale does not affect it.
 */
using UnityEngine;

public class SineRotator : MonoBehaviour
{
    public float maxAngle;
    public float speed;
    private float angle;
    private float value;

    void Update()
    {
        value += Time.unscaledDeltaTime * speed;
        if (value >= Mathf.PI * 2f)
        {
            value -= Mathf.PI * 2f;
        }
        angle = Mathf.Sin(value) * maxAngle;
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
    }
}
