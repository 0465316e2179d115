/*
 * Per-object flags for hardware-specific disabling; only enableOnSwitchOnly is acted on here,
 * deactivating the object whenever it is enabled.
 */
using UnityEngine;

public class HardwareDisabler : MonoBehaviour
{
	public bool disableOnSwitch;
	public bool disableAnimOnSwitch;
	public bool disableWindOnSwitch;

	public bool disableOnSwitchOnly;
    public bool enableOnSwitchOnly;

    private void OnEnable()
    {
        if(enableOnSwitchOnly)
        {
            gameObject.SetActive(false);
        }
    }
}
