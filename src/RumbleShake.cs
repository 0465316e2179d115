/*
 * Drives controller vibration on the last used input device through one static instance. Rumble
 * and RumbleRanged set a strength, duration and curve. Update advances the elapsed time without
 * time scaling. applyRumble evaluates the curve at the elapsed fraction of the duration and splits
 * the strength across the two motors. Once the fraction reaches 1, vibration stops.
 */
using InControl;
using UnityEngine;

public class RumbleShake : MonoBehaviour
{
    public enum RumbleCurve
    {
        Linear,
        Slow,
        Fast,
        Constant
    }

    public static RumbleShake instance;

    public AnimationCurve linear;
    public AnimationCurve fast;
    public AnimationCurve slow;
    public AnimationCurve constant;
    private AnimationCurve currCurve;
    /// <summary>
    /// In the range -1 to 1. Negative values weaken the second motor, positive values weaken the
    /// first, and 0 drives both equally.
    /// </summary>
    private float rumbleSide;
    private float currStrength;
    private float maxTime;
    private float currTime;
    private float rumbleMultiplier = 1f;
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
        InputDevice ID = Buttons.GetLastUsedDevice();
        if (ID != null)
            ID.StopVibration();
    }

    void Update()
    {
        if (currCurve != null && currTime < maxTime)
        {
            currTime += Time.unscaledDeltaTime;
            applyRumble();
        }
    }

    void applyRumble()
    {
        if (!GameConfig.CanRumble()) return;
        if (currCurve == null)
            currCurve = linear;
        // Keeps the division below from hitting zero. A zero duration becomes 0.1 seconds.
        if (maxTime <= 0) maxTime = 0.1f;
        float P = Mathf.Clamp(currTime / maxTime,0f,1f);
        float str = (currCurve.Evaluate(P) * currStrength * rumbleMultiplier);
        
        InputDevice ID = Buttons.GetLastUsedDevice();

        if (ID != null)
        {
            // When P reaches 1 the rumble is over, so vibration stops even if the curve value is
            // still above zero.
            if(str>0 && P < 1f)
            {
                float xMod = 1; float yMod = 1;
                // For example, a rumbleSide of -0.25 gives a yMod of 0.75 while xMod stays 1.
                if (rumbleSide < 0) yMod = 1f + rumbleSide;
                else if (rumbleSide > 0) xMod = 1f - rumbleSide;
                ID.Vibrate(str * xMod, str * yMod);
            }
            else
                ID.StopVibration();
        }
    }

    void setCurve(RumbleCurve c)
    {

        switch (c)
        {
            case RumbleCurve.Linear:
                currCurve = linear;
                break;
            case RumbleCurve.Fast:
                currCurve = fast;
                break;
            case RumbleCurve.Slow:
                currCurve = slow;
                break;
            case RumbleCurve.Constant:
                currCurve = constant;
                break;
        }
    }


    public void Rumble(float str, float t,RumbleCurve c = RumbleCurve.Linear)
    {
        if (!GameConfig.CanRumble()) return;
        // While a rumble is running, a new one replaces it only if it is at least as strong and at
        // least as long.
        if(currTime< maxTime)
        {
            if (str < currStrength)
                return;
            else
            {
                if (t < maxTime)
                    return;
            }
        }

        setCurve(c);
        rumbleSide = 0;
        maxTime = t;
        if (maxTime <= 0) maxTime = 0.1f;
        currTime = 0;
        currStrength = str;
        applyRumble();
    }


    public void RumbleRanged(float maxStr,Vector3 pos,float t=0.1f,float fallOffDist=30f, RumbleCurve c = RumbleCurve.Constant)
    {
        if (!GameConfig.CanRumble()) return;
        if (CameraMovementControl.instance)
        {
            Vector3 distFromCam = CameraMovementControl.instance.GetFocusPos()
                - pos;
            float curDist = distFromCam.magnitude;
            // Strength falls off linearly with distance from the camera focus. At 15 units with a
            // fallOffDist of 30, perc is 0.5. At 30 units or more, nothing plays.
            float perc = 1 - (curDist / fallOffDist);
            // The dot product of the source-to-focus direction with the camera's forward vector
            // decides which motor gets more weight.
            rumbleSide = Vector3.Dot(distFromCam.normalized,PlayerGlobal.GetCamera().transform.forward);
            // Unlike Rumble, this overrides a running rumble without comparing strength or
            // duration.
            if (perc>0)
            {
                maxTime = t;
                if (maxTime <= 0) maxTime = 0.1f;
                currTime = 0;
                currStrength = perc*maxStr;
                setCurve(c);
                applyRumble();
            }
        }
    }

    public void StopAll()
    {
        // Vibration stops before the CanRumble check, so the device is silenced even when rumble
        // is disabled.
        InputDevice ID = Buttons.GetLastUsedDevice();
        if (ID != null)
            ID.StopVibration();
        if (!GameConfig.CanRumble()) return;
        // Setting currTime equal to maxTime makes P equal 1. applyRumble then stops vibration, and
        // Update no longer advances the time.
        currTime = 1;
        maxTime = 1;
        setCurve(RumbleCurve.Linear);
        applyRumble();
    }

    public void SetRumbleMultiplier(float value) {
        Debug.Log("Set Rumble Modifier: " + value);
        rumbleMultiplier = value;
    }

}
