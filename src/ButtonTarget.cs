using UnityEngine;

/// <summary>
/// Something a button sets off: the subclasses do the work in Trigger. The base keeps no state,
/// so Reset has nothing to clear.
/// </summary>
public class ButtonTarget : MonoBehaviour
{
    public virtual void Trigger()
    {
        Debug.Log("Button target triggered: " + name);
    }

    protected void Reset()
    {
    }
}
