using UnityEngine;

/// <summary>
/// Something a button sets off. Trigger marks it triggered; Reset makes it ready again.
/// </summary>
public class ButtonTarget : MonoBehaviour
{
    protected bool triggered;

    public virtual void Trigger()
    {
        Debug.Log("Button target triggered: " + name);
        triggered = true;
    }

    protected void Reset()
    {
        triggered = false;
    }
}
