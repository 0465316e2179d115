using UnityEngine;

/// <summary>
/// The screen vignette: it darkens towards lowHpIntensity while the player is on their last
/// health point and eases back to baseIntensity otherwise.
/// </summary>
public class VignetteControl : MonoBehaviour
{
    public static VignetteControl instance;

    public Material vignetteMaterial;
    public float baseIntensity = 0.2f;
    public float lowHpIntensity = 0.4f;
    public float fadeSpeed = 2f;

    private float intensity;

    void Awake()
    {
        instance = this;
        intensity = baseIntensity;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Update()
    {
        float target = baseIntensity;
        if (PlayerGlobal.instance != null && PlayerGlobal.instance.GetHealth() == 1)
        {
            target = lowHpIntensity;
        }
        intensity = Mathf.MoveTowards(intensity, target, Time.deltaTime * fadeSpeed);
        if (vignetteMaterial)
        {
            vignetteMaterial.SetFloat("_Intensity", intensity);
        }
    }

    public float GetIntensity()
    {
        return intensity;
    }
}
