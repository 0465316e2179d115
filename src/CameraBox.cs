/*
 * Tracks the camera focus point against this object's box collider and a larger trigger box that
 * extends falloff units beyond it on both x and z sides. Start adds and sizes the outer box.
 * Update finds the inner-box point nearest the focus, then the outer-box point in the same
 * direction. The selected-object gizmo draws both points and the falloff planes.
 */
using UnityEngine;

public class CameraBox : MonoBehaviour
{
    public AnimationCurve curve;
    public float falloff = 10f;
    private Vector3 falloffSize;
    private Vector3 falloffCentre;
    private BoxCollider box;
    private BoxCollider outerBox;
    Vector3 inner; Vector3 outer;
    Vector3 cVector;
    private void Start()
    {

        box = GetComponent<BoxCollider>();
        // The outer box exists only after Start, so Update depends on Start having run first.
        outerBox = gameObject.AddComponent<BoxCollider>();
        outerBox.isTrigger = true;
      
        updateBounds();
    }

    private void Update()
    {
        Vector3 focusPos = CameraMovementControl.instance.GetFocusPos();
        inner= box.ClosestPoint(focusPos);
        cVector = (focusPos-inner);
        // Focus points inside the box, or within 0.1 of it, give no usable direction to normalize,
        // so they are skipped.
        if (cVector.magnitude > 0.1f)
        {
            // Probes falloff units past the inner point toward the focus, and the result is
            // clamped onto the outer box.
            outer = outerBox.ClosestPoint(inner + (cVector.normalized * falloff));
            Vector3 totalVector = outer - inner;
            float totalDist = totalVector.magnitude;
            float t = cVector.magnitude / totalDist;
        }
    }

    void updateBounds()
    {
        
        // Falloff is added on both sides. With falloff 10 and a box x size of 4, the outer x size
        // is 24. The height matches the box.
        falloffSize.x = falloff + falloff+box.size.x;
        falloffSize.z = falloff + falloff + box.size.z;
        falloffSize.y = box.size.y;
        outerBox.size = falloffSize;
        float distTotal = falloff + falloff;
        float xfal = falloff / distTotal;
        float zfal = falloff / distTotal;
    }

    private void OnDrawGizmosSelected()
    {
        // The box is fetched again here because gizmos can draw in the editor before Start runs.
        box = GetComponent<BoxCollider>();
        Vector3 bsize = box.size;
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(inner, inner+cVector.normalized*5);
        Gizmos.DrawWireCube(transform.position + new Vector3(bsize.x*0.5f + falloff, 0, 0), new Vector3(0, bsize.y, bsize.z));
        Gizmos.DrawWireCube(transform.position + new Vector3((-bsize.x * 0.5f )-falloff, 0, 0), new Vector3(0, bsize.y, bsize.z));
        Gizmos.DrawWireCube(transform.position + new Vector3(0, 0, bsize.z * 0.5f + falloff), new Vector3(bsize.x, bsize.y, 0));
        Gizmos.DrawWireCube(transform.position + new Vector3(0, 0, (-bsize.z * 0.5f)- falloff), new Vector3(bsize.x, bsize.y, 0));

        Gizmos.DrawSphere(inner, 1);
        Gizmos.DrawSphere(outer, 1);
      
    }
}
