using UnityEngine;

/// <summary>
/// Fades its Light out between fadeStart and cullDistance from the camera and switches it off
/// beyond, so far lights cost nothing.
/// </summary>
public class LightDistanceControl : MonoBehaviour
{
    public float fadeStart = 20f;
    public float cullDistance = 30f;

    private Light theLight;
    private float baseIntensity;

    void Awake()
    {
        theLight = GetComponent<Light>();
        if (theLight)
        {
            baseIntensity = theLight.intensity;
        }
    }

    void Update()
    {
        Camera cam = PlayerGlobal.GetCamera();
        if (theLight == null || cam == null)
        {
            return;
        }
        float dist = Vector3.Distance(cam.transform.position, transform.position);
        float fade = 1 - Mathf.InverseLerp(fadeStart, cullDistance, dist);
        theLight.intensity = baseIntensity * fade;
        theLight.enabled = fade > 0;
    }
}
