using UnityEngine;

/// <summary>
/// Turns a character's head towards a point. The weight eases towards the one asked for by
/// LookAt; SetWeight sets it at once.
/// </summary>
public class AILookAtIK : MonoBehaviour
{
    public Transform head;
    public float weightSpeed = 5f;

    private Vector3 lookPoint;
    private float weight;
    private float targetWeight;
    private Quaternion headRest;

    void Start()
    {
        if (head)
        {
            headRest = head.localRotation;
        }
    }

    void LateUpdate()
    {
        weight = Mathf.MoveTowards(weight, targetWeight, Time.deltaTime * weightSpeed);
        if (head)
        {
            head.localRotation = headRest;
            Vector3 dir = lookPoint - head.position;
            if (weight > 0 && dir.sqrMagnitude > 0.0001f)
            {
                head.rotation = Quaternion.Slerp(head.rotation, Quaternion.LookRotation(dir), weight);
            }
        }
    }

    public void LookAt(Vector3 point, float weight)
    {
        lookPoint = point;
        targetWeight = Mathf.Clamp01(weight);
    }

    public void SetWeight(float weight)
    {
        this.weight = targetWeight = Mathf.Clamp01(weight);
    }
}
