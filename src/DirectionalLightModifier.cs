/*
 * Holds shadow values for the attached Light: setShadowVars applies the bias override, near plane
 * 1 and normal bias 0. Awake disables the component right after caching the light.
 */
using UnityEngine;

public class DirectionalLightModifier : MonoBehaviour
{
    public float shadowBiasOverride = 0.3f;

    private Light theLight;

    private void Awake() 
    {
        theLight = GetComponent<Light>();

        this.enabled = false;
    }

    private void setShadowVars()
    {
        if(theLight != null)
        {
            theLight.shadowBias = shadowBiasOverride;
            theLight.shadowNearPlane = 1f;
            theLight.shadowNormalBias = 0f;
        }
    }
}
