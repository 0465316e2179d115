/*
 * A bell that, when damaged, spins about a horizontal axis across the hit direction and toggles
 * the global night flag with a screen flash and shake; if a fade is already running, it only plays
 * a sound.
 */
using UnityEngine;

public class Bell : Damageable
{
    public float hitPower = 1f;

    public float friction = 0.9f;

    public float flashTime = 2f;

    public AnimationCurve fadeCurve;

    private Rigidbody body;

    private Vector3 diff;

    public Color flashColor;

    protected override void Start()
    {
        body = GetComponent<Rigidbody>();
    }

    protected override void FixedUpdate()
    {
        if (body)
        {
            // With the default 0.9, spin falls to about 0.5% after 50 physics steps.
            body.angularVelocity *= friction;
        }
    }

    public override bool ReceiveDamage(float dmg, float poiseDmg, Vector3 originPos, Vector3 hitPos, DamageType type = DamageType.Standard, float hitForce = 1f)
    {
        Debug.Log("BELL TYPE: " + type);
        diff = transform.position - originPos;
        diff.y = 0f;
        // A hit from directly above flattens to a zero vector, so the bell gets no spin.
        diff = Quaternion.Euler(0f, -90f, 0f) * diff.normalized;
        body.angularVelocity = diff * hitPower;
        Debug.Log("BELL HIT");
        alterTime();
        return true;
    }

    private void alterTime()
    {
        // Hits during an active fade neither flip night again nor restart the flash.
        if (!ScreenFade.instance.IsFading())
        {
            LightNight.nightTime = !LightNight.nightTime;
            ScreenFade.instance.SetColor(flashColor, false);
            ScreenFade.instance.FadeIn(flashTime, true, fadeCurve);
            // The shake length is in frames: 0.9 × 2 s × 60 = 108 with the default flashTime.
            ScreenShake.Shake(6f, (int)(0.9f * flashTime * 60f), 0f, null);
            if (LightNight.nightTime)
            {
                SoundEngine.Event("BellHitChangeToNight", gameObject);
            }
            else
            {
                SoundEngine.Event("BellHitChangeToDay", gameObject);
            }
        }
        else
        {
            SoundEngine.Event("BellHitNoChange", gameObject);
        }
    }
}
