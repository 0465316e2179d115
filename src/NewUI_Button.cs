/*
 * Base for menu buttons: empty virtual hooks for highlight, de-highlight and selection that
 * subclasses override.
 */
using UnityEngine;

public class NewUI_Button : NewUI_Object
{
    public virtual void OnHighlight()
    {
    }

    public virtual void OnDeHighlight()
    {
    }

    public virtual void OnSelected()
    {
    }
}
