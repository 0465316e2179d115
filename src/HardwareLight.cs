/*
 * In Awake, strips shadows or the whole Light from this object according to its flags and the
 * platform checks, then disables itself. isXbox and isLowEndHardware both return false, so with
 * this code none of the flags change the light.
 */
using UnityEngine;

public class HardwareLight : MonoBehaviour
{
    public bool cullShadowsOnLowEnd;
    public bool cullShadowsOnXbox;

    public bool cullLightOnXbox;
    public bool cullLightOnSwitchSpecific;
    public bool cullLightOnLowEnd;

    private Light theLight;

    private void Awake() 
    {
        theLight = GetComponent<Light>();

        if(isLowEndHardware() && cullShadowsOnLowEnd)
        {
            disableShadows();
        }

        if(isXbox() && cullShadowsOnXbox)
        {
            disableShadows();
        }


        if(isXbox() && cullLightOnXbox)
        {
            disableLightSource();
        }

        if(isLowEndHardware() && cullLightOnLowEnd)
        {
            disableLightSource();
        }

        this.enabled = false;
    }

    private bool isXbox()
    {
        return false;
    }

	private bool isLowEndHardware()
	{
		return false;
	}

    private void disableShadows()
    {
        if(theLight)
        {
            theLight.shadows = LightShadows.None;
        }
    }

    /// <summary>
    /// Removes the light entirely: a LightDistanceControl on the same object is disabled and
    /// destroyed first, then the Light itself, and theLight is nulled so a repeat call does
    /// nothing.
    /// </summary>
    private void disableLightSource()
    {
        if(theLight)
        {
            theLight.enabled = false;

            LightDistanceControl controlComp = theLight.gameObject.GetComponent<LightDistanceControl>();

            if(controlComp)
            {
                controlComp.enabled = false;
                GameObject.Destroy(controlComp);
            }

            GameObject.Destroy(theLight);
            theLight = null;
        }
    }
}
