/*
 * Tests RumbleShake, which drives the last used pad's motors from strength curves, and the pad
 * light colour, which eases to the weapon's colour and shows hits and low health on a debug image.
 * rumble() reuses PromptTests' input setup and a fresh GameConfig, because the rumble switch lives
 * there.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RumbleLightTests : GameTest
{
    static AnimationCurve curve(float a, float b) => new AnimationCurve(new Keyframe(0, a), new Keyframe(1, b));

    // A pad used, the camera rig (focus at y 1, the camera looking along +z) and the rumble with two curves.
    static (RumbleShake, InputDevice) rumble()
    {
        // A fresh config keeps the rumble setting on whatever earlier tests stored.
        GameConfig.gameConfig = new GameConfig.Config();
        PromptTests.Pads();
        new GameObject("Rig").AddComponent<CameraMovementControl>();
        RumbleShake r = new GameObject("Rumble").AddComponent<RumbleShake>();
        (r.linear, r.constant) = (curve(1, 0), curve(1, 1));
        return (r, PromptTests.Use(InputDeviceStyle.XboxOne));
    }

    [Fact]
    public void RumbleFadesAlongItsCurveOnTheLastUsedPad()
    {
        var (r, pad) = rumble();
        // 0.8 for 0.2 s: halfway the linear curve gives 0.8 × 0.5 = 0.4, and at the end 0.
        r.Rumble(0.8f, 0.2f);
        Assert.Equal(0.8f, pad.LeftMotor, 4);
        Host.Frame(0.1f);
        Assert.Equal(0.4f, pad.RightMotor, 4);
        Host.Frame(0.1f);
        Assert.Equal(0f, pad.LeftMotor);
    }

    [Fact]
    public void StrongerLongerRumbleWinsRangedOneBySideAndConfigSwitchesOff()
    {
        var (r, pad) = rumble();
        r.Rumble(0.8f, 0.2f);
        Host.Frame(0.1f);
        // The running rumble is at 0.4 with 0.1 s left; neither the longer weaker one nor the
        // stronger one no longer than it is expected to replace it.
        r.Rumble(0.5f, 1f);
        r.Rumble(0.9f, 0.1f);
        Assert.Equal(0.4f, pad.LeftMotor, 4);
        r.SetRumbleMultiplier(0.5f);
        r.Rumble(0.9f, 0.5f, RumbleShake.RumbleCurve.Constant);
        // A constant 0.9 at a multiplier of 0.5 gives 0.45.
        Assert.Equal(0.45f, pad.LeftMotor, 4);
        r.StopAll();
        Assert.Equal(0f, pad.LeftMotor);

        r.SetRumbleMultiplier(1);
        // A source 14 units ahead of the focus is expected to give 0.5 on the left motor and
        // nothing on the right.
        r.RumbleRanged(1, new Vector3(0, 1, 15));
        Assert.Equal(0.5f, pad.LeftMotor, 4);
        Assert.Equal(0f, pad.RightMotor, 4);
        // The farther, weaker source leaves the nearer one in place.
        r.RumbleRanged(1, new Vector3(0, 1, 40));
        Assert.Equal(0.5f, pad.LeftMotor, 4);
        Host.Frame(0.1f);
        Assert.Equal(0f, pad.LeftMotor);

        // With rumble switched off in the config, no strength reaches the pad.
        GameConfig.SetBool("rumble", false);
        r.StopAll();
        r.Rumble(1, 1);
        Host.Frame(0.1f);
        Assert.Equal(0f, pad.LeftMotor);
        // GameConfig is static, so later tests get a fresh one.
        GameConfig.gameConfig = new GameConfig.Config();
    }

    [Fact]
    public void PadLightEasesToTheWeaponColourThenShowsHitsAndTheLowHealthPulse()
    {
        GameObject player = new GameObject("Player");
        DamageablePlayer hp = player.AddComponent<DamageablePlayer>();
        player.AddComponent<PlayerGlobal>();
        new GameObject("Vignette").AddComponent<VignetteControl>();
        GamepadLightColorControl light = new GameObject("Light").AddComponent<GamepadLightColorControl>();
        light.debugImage = new GameObject("Debug").AddComponent<Image>();
        light.swordColor = Color.blue;
        light.hammerColor = Color.green;
        light.damageColor = Color.red;
        light.hitCurve = curve(1, 0);
        Host.Frame(0.05f);

        GamepadLightColorControl.SetWeapon("sword");
        Host.Run(1.2f, 0.05f);
        Assert.Equal(Color.blue, light.debugImage.color);
        // With the game time scale at 0 the colour still eases, reaching green 0.75 after 0.2 s,
        // so it runs on unscaled time.
        Time.timeScale = 0;
        GamepadLightColorControl.SetWeapon("hammer");
        Host.Frames(2, 0.1f);
        Assert.Equal(0.75f, light.debugImage.color.g, 4);
        Time.timeScale = 1;

        hp.ReceiveDamage(4, 0, Vector3.zero, Vector3.zero);
        Host.Run(0.75f, 0.05f);
        Assert.Equal(0.5f, light.debugImage.color.r, 2);
        Host.Run(1.25f, 0.05f);
        // The low-health pulse is expected near 0.5 × (0.4 × 2 + 0.1) = 0.45 red, within 0.05.
        Assert.Equal(0.5f * (0.4f * 2 + 0.1f), light.debugImage.color.r, 0.05f);
    }
}
