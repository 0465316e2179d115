using UnityEngine;

/// <summary>
/// Camera shake in camera space (x right, y up, z forward), read by the virtual camera through
/// GetOffset. Times are in fixed steps; the shake fades out linearly over them and
/// is scaled by the master shake from the options (0..1).
/// </summary>
public class ScreenShake : MonoBehaviour
{
    public static ScreenShake instance;

    private static float masterShake = 1f;

    public float unitScale = 0.01f;         // shake power to world units

    private Vector3 power;
    private bool alongDirection;
    private int delay;
    private int ticks;
    private int maxTicks;
    private Vector3 offset;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void FixedUpdate()
    {
        if (delay > 0)
        {
            delay--;
            return;
        }
        if (ticks > 0)
        {
            ticks--;
            float fade = (float)ticks / maxTicks * masterShake * unitScale;
            if (alongDirection)
            {
                offset = power * (Random.Range(-1f, 1f) * fade);
            }
            else
            {
                offset = new Vector3(Random.Range(-1f, 1f) * power.x, Random.Range(-1f, 1f) * power.y, Random.Range(-1f, 1f) * power.z) * fade;
            }
        }
        else
        {
            offset = Vector3.zero;
        }
    }

    public Vector3 GetOffset()
    {
        return offset;
    }

    /// <summary>
    /// Shakes both screen axes. delay is in fixed steps; callers pass no origin.
    /// </summary>
    public static void Shake(float power, int time, float delay = 0, Transform origin = null)
    {
        start(new Vector3(power, power, 0), time, delay, false);
    }

    public static void ShakeXY(float x, float y, int time, float delay = 0)
    {
        start(new Vector3(x, y, 0), time, delay, false);
    }

    /// <summary>
    /// Shakes back and forth along a world direction (turned into camera space).
    /// </summary>
    public static void ShakeVector(Vector3 dir, float power, float time)
    {
        Camera cam = PlayerGlobal.GetCamera();
        if (cam)
        {
            dir = Quaternion.Inverse(cam.transform.rotation) * dir;
        }
        start(dir.normalized * power, (int)time, 0, true);
    }

    public static void SetMasterShake(float value)
    {
        Debug.Log("Set master shake: " + value);
        masterShake = value;
    }

    static void start(Vector3 p, int time, float delay, bool along)
    {
        if (instance == null || time <= 0)
        {
            return;
        }
        // A running shake that is still stronger than the new one carries on.
        if (instance.ticks > 0 && instance.power.magnitude * instance.ticks / instance.maxTicks > p.magnitude)
        {
            return;
        }
        instance.power = p;
        instance.alongDirection = along;
        instance.delay = (int)delay;
        instance.ticks = instance.maxTicks = time;
    }
}
