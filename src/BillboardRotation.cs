/*
 * Each late frame, turns the object to face the player camera. If scaleSpeed is positive, it also
 * pulses the scale around the scale it had at Start.
 */
using UnityEngine;

public class BillboardRotation : MonoBehaviour
{
    public float scaleWobble;
    public float scaleSpeed;
    private Vector3 baseScale;
    private float scale;

    private void Start()
    {
        baseScale = transform.localScale;
    }

    private void LateUpdate()
    {
        if (PlayerGlobal.GetCamera())
            transform.LookAt(PlayerGlobal.GetCamera().transform.position,Vector3.up) ;
        if(scaleSpeed > 0)
        {
            scale += Time.deltaTime * scaleSpeed;
            // i swings between 0 and 1, so the scale ranges from baseScale to
            // baseScale*(1+scaleWobble).
            float i = 0.5f + (Mathf.Sin(scale) * 0.5f);
            transform.localScale = baseScale*(1f+(i * scaleWobble));
        }
    }
}
