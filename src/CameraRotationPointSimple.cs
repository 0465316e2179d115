/*
 * Rotates the camera to rotationTarget when the player enters this trigger, unless this point made
 * the latest successful rotation. The static lastUsed is shared by all instances, so entering the
 * same point again does nothing until another point rotates the camera.
 */
using UnityEngine;

public class CameraRotationPointSimple : MonoBehaviour
{
    private static CameraRotationPointSimple lastUsed;
    public float rotationTarget;
    public float speed = 1;
    public string wwiseSoundTrigger;

    private BoxCollider box;

    private bool inside;
    private bool playedJingle;

    private void OnDestroy()
    {
        // Clears the shared reference so that no destroyed point stays recorded.
        if(this == lastUsed)
        {
            lastUsed = null;
        }
    }

    private void Start()
    {
        box = GetComponent<BoxCollider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {			
            if (lastUsed != this)
            {
                rotateCamera(rotationTarget);
            }
        }
    }
    
    private void rotateCamera(float a)
    {
        if(CameraRotationControl.instance.Rotate(a, speed))
        {
            // Recorded only when Rotate accepted the request.
            lastUsed = this;
            if(wwiseSoundTrigger != "")
            {
                // Targets within ±0.1, such as 0, rotate silently; otherwise the sound plays at
                // most once per instance.
                if(a > 0.1f || a < -0.1f)
                {
                    if(!playedJingle)
                    {
                        playedJingle = true;
                        SoundEngine.Event(wwiseSoundTrigger, null);
                    }
                }
            }
        }        
    }
}
