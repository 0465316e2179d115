/*
 * A NewUI_Object with empty OnBecomeActive and OnBecomeInactive hooks.
 */
using UnityEngine;

public class NewUI_Container : NewUI_Object
{
    public void OnBecomeActive()
    { }

    public void OnBecomeInactive()
    { }
}
