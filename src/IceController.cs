using UnityEngine;

/// <summary>
/// Ice under the player (this component is enabled on ice): the body keeps sliding, its velocity
/// only easing towards the one it is given. A hookshot pull leaves no slide behind.
/// </summary>
public class IceController : MonoBehaviour
{
    public float grip = 0.1f;               // share of the new velocity taken each fixed step

    private Rigidbody body;
    private Vector3 slideVelocity;
    private int hookShotFrames;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    public void SetIsHookShotting()
    {
        hookShotFrames = 2;
        slideVelocity = Vector3.zero;
    }

    void FixedUpdate()
    {
        if (!body)
        {
            return;
        }
        if (hookShotFrames > 0)
        {
            hookShotFrames--;
            return;
        }
        Vector3 v = body.velocity;
        slideVelocity = Vector3.Lerp(slideVelocity, new Vector3(v.x, 0, v.z), grip);
        body.velocity = new Vector3(slideVelocity.x, v.y, slideVelocity.z);
    }
}
