/*
 * Each NextDofFocus call moves the post-processing focus to the next transform in dofFocus.
 */
using UnityEngine;

public class DofFocusList : MonoBehaviour
{
    public float speed = 1;
    public Transform[] dofFocus;

    private int index;

    public void NextDofFocus()
    {
        if (PostprocessingControl.instance)
        {
            // Past the end of the array, focus is cleared with null; index is not advanced while
            // no PostprocessingControl exists.
            if (index < dofFocus.Length)
            {
                PostprocessingControl.instance.SetFocusPoint(dofFocus[index], speed);
            }
            else
            {
                PostprocessingControl.instance.SetFocusPoint(null, speed);
            }
            index++;
        }
    }
}
