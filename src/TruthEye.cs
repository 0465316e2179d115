/*
 * Drives an eye's Animator and look targets. Each frame it sets the dilation layer's playback
 * point and, at random intervals, moves a twitch target that a follower object eases toward. It
 * also fades a chromatic effect after PulseChromatic. With canAutoDilate on, dilation follows
 * small random targets picked at each twitch instead of the public value.
 */
using UnityEngine;

public class TruthEye : MonoBehaviour
{
    public GameObject lookTarget;
    public GameObject lookTargetTwitch;
    public GameObject lookTargetTwitchLerp;
    public float twitchLerp;

    private Animator anim;
    /// <summary>
    /// Starts true so that the first auto-dilate frame seeds dilationInternal from dilation, and
    /// nothing here sets it true again.
    /// </summary>
    private bool wasCutsceneDilating = true;
    public float dilation;
    private float dilationInternal;
    private float targetDilation;
    public bool canAutoDilate;
    private float chromaTween;

    public AnimationCurve chromaCurve;

    private float rotSpeed = 0.4f;

    public float twitchMaxDist;
    public float twitchMaxTime;
    public float twitchMinTime;
    private float twitchTimer;
    private float currTwitchWait;

    void Start()
    {
        anim = GetComponent<Animator>();

        SetRotSpeed(0.4f);
    }

    // Update is called once per frame
    void Update()
    {
        if (canAutoDilate)
        {
            if (wasCutsceneDilating)
            {
                wasCutsceneDilating = false;
                dilationInternal = dilation;
            }
            SetDilation(dilationInternal);
        }
        else
        {
            SetDilation(dilation);
        }

        twitch();

        if (chromaTween > 0)
        {
            // Dividing by 3 makes the pulse fall from 1 to 0 over about three seconds, so the
            // curve is read from 0 to 1.
            chromaTween -= Time.deltaTime / 3;
            PostprocessingControl.instance.SetChromaticValue(chromaCurve.Evaluate(1 - chromaTween));
        }
    }

    public void PulseChromatic()
    {
        ScreenShake.ShakeXY(12f, 8f, 35, 0);
        chromaTween = 1;
        PostprocessingControl.instance.SetChromaticValue(chromaTween);
    }

    public void Cut()
    {
        lookTargetTwitchLerp.transform.position = lookTargetTwitch.transform.position;
    }

    void twitch()
    {
        if (twitchTimer < currTwitchWait)
        {
            twitchTimer += Time.deltaTime;
        }
        else
        {
            twitchTimer = 0;
            currTwitchWait = Random.Range(twitchMinTime, twitchMaxTime);

            // A random direction scaled to a length between 0 and twitchMaxDist, in the parent's
            // space.
            lookTargetTwitch.transform.localPosition = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * Random.Range(0, twitchMaxDist);
            targetDilation = Random.Range(0f, 0.4f);
        }

        // Frame-rate dependent easing toward the twitch target, which Cut skips by snapping the
        // follower.
        lookTargetTwitchLerp.transform.position = Vector3.Lerp(lookTargetTwitchLerp.transform.position, lookTargetTwitch.transform.position, Time.deltaTime * twitchLerp);

        if (canAutoDilate)
        {
            dilationInternal = Mathf.Lerp(dilationInternal, targetDilation, Time.deltaTime * 10);
        }
    }

    public void SetDilation(float value)
    {
        // Plays layer 2 with value as the normalized time, so value picks a point along the
        // TRUTH_Dilation clip.
        anim.Play("TRUTH_Dilation", 2, value);
    }

    public void SetRotSpeed(float value)
    {
        rotSpeed = value;
        anim.SetFloat("rot_speed", rotSpeed);
    }

}
