using UnityEngine;

public class SineRotator : MonoBehaviour
{
    public float maxAngle;
    public float speed;
    private float angle;
    private float value;

    void Update()
    {
        this.value += Time.unscaledDeltaTime * this.speed;
        if (this.value >= Mathf.PI * 2f)
        {
            this.value -= Mathf.PI * 2f;
        }
        this.angle = Mathf.Sin(this.value) * this.maxAngle;
        base.transform.rotation = Quaternion.Euler(0f, 0f, this.angle);
    }
}
