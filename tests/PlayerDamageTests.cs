/*
 * Tests drive the shared player scene at 60 steps a second and check how damage, input pauses, the
 * health pickup and the bell behave. Each test builds its objects with Scene.Player and
 * Scene.Target, advances time through Host.Frames and Host.Run, holds keys with Scene.Press, then
 * asserts on health, log lines, active flags or posted sound events.
 */
using UnityEngine;
using Xunit;

public class PlayerDamageTests : GameTest
{
    /// <summary>
    /// Same step as Scene.Press uses, so pressed time and run time advance in equal frames.
    /// </summary>
    const float dt = 1f / 60f;

    /// <summary>
    /// Counts OnDeath messages on a target, so the kill test can check that a second lethal hit
    /// does not count a second death.
    /// </summary>
    class Deaths : MonoBehaviour { public int n; void OnDeath() => n++; }

    /// <summary>
    /// Plain hit with knockback direction Vector3.back and no extra force; returns whether
    /// ReceiveDamage took it.
    /// </summary>
    static bool hit(Damageable d, float dmg) => d.ReceiveDamage(dmg, 0, Vector3.back, Vector3.zero);

    [Fact]
    public void GravediggerWaitsForSlashHeavyAndRoll()
    {
        PlayerGlobal p = Scene.Player();
        WeaponAttackReferences sword = Scene.Sword();
        // Attacks go onto the sword prefab, so the equipped copy carries them.
        _ChargeWeapon heavy = sword.gameObject.AddComponent<_ChargeWeapon>();
        sword.heavyAttack = heavy;
        sword.rollAttack = sword.gameObject.AddComponent<Weapon_SwordOverhead>();
        // Placed 1.5 units along +z, where the V slash is expected to reach it.
        GravediggerDamageable g = Scene.Target<GravediggerDamageable>(new Vector3(0, 0, 1.5f));
        Cutscene[] cuts = new Cutscene[3];
        for (int i = 0; i < 3; i++) cuts[i] = new GameObject("Cut" + i).AddComponent<Cutscene>();
        g.slashDoneCutscene = cuts[0]; g.heavyDoneCutscene = cuts[1]; g.rollDoneCutscene = cuts[2];
        Text3DAreaTriggered prompt = new GameObject("PromptHeavy").AddComponent<Text3DAreaTriggered>();
        prompt.textObject = new GameObject("Text");
        g.tutPromptHeavy = prompt;
        // Three frames let the scene's components start before any input.
        Host.Frames(3, dt);
        Scene.Press(KeyCode.V, 0.05f);
        Host.Run(0.5f, dt);
        Assert.True(Logged("Cutscene: Cut0"));
        g.WaitForHeavy();
        Assert.True(prompt.textObject.activeSelf);
        // B is held 2.5 s to charge the heavy attack; the release lands it.
        Scene.Press(KeyCode.B, 2.5f);
        Host.Run(0.5f, dt);
        Assert.Empty(Debug.Errors);
        Assert.True(Logged("Cutscene: Cut1"));
        Assert.False(prompt.textObject.activeSelf);
        g.WaitForRoll();
        // The roll attack is fired straight from the equipped weapon's references, not through
        // input.
        p.GetComponent<WeaponControl>().GetWeaponReferences().rollAttack.Attack();
        Host.Run(0.5f, dt);
        Assert.True(Logged("Cutscene: Cut2"));
    }

    [Fact]
    public void PausesShowInDebugLocksAndHoldTheWeapon()
    {
        PlayerGlobal p = Scene.Player();
        DamageableCharacter enemy = Scene.Target<DamageableCharacter>(new Vector3(0, 0, 1.5f));
        GameObject[] l = { new GameObject(), new GameObject(), new GameObject() };
        new GameObject("Locks").AddComponent<DebugLocks>().locks = l;
        Host.Frames(3, dt);
        // All three pause kinds at once; the DebugLocks objects show one lock per kind.
        p.PauseInput(); p.PauseInput_Talk(); p.PauseInput_Cutscene();
        Host.Frame(dt);
        Assert.True(l[0].activeSelf && l[1].activeSelf && l[2].activeSelf);
        Scene.Press(KeyCode.V, 0.05f);
        Host.Run(0.5f, dt);
        // After the press only the first lock is expected to stay on, and the unchanged health
        // shows that the general pause still blocks the slash.
        Assert.True(l[0].activeSelf && !l[1].activeSelf && !l[2].activeSelf);
        Assert.Equal(1f, enemy.GetCurrentHealthPercent());
        p.UnPauseInput();
        Scene.Press(KeyCode.V, 0.05f);
        Host.Run(0.5f, dt);
        // Once unpaused, one slash is expected to take a tenth of the enemy's health.
        Assert.Equal(0.9f, enemy.GetCurrentHealthPercent(), 3);
    }

    [Fact]
    public void DamageKnocksBackKillsOnceAndPlayerHasInvulAndMaxHealth()
    {
        PlayerGlobal p = Scene.Player();
        DamageablePlayer dp = p.GetComponent<DamageablePlayer>();
        DamageableCharacter c = Scene.Target<DamageableCharacter>(Vector3.zero);
        Deaths d = c.gameObject.AddComponent<Deaths>();
        Rigidbody body = c.gameObject.AddComponent<Rigidbody>();
        Host.Frame(dt);
        // 4 damage leaving 0.6 means 10 max health; the knockback is expected to give velocity z
        // of +2, against the Vector3.back argument, at the force passed last.
        Assert.True(c.ReceiveDamage(4, 0, Vector3.back, Vector3.zero, Damageable.DamageType.Standard, 2));
        Assert.Equal((0.6f, 2f), (c.GetCurrentHealthPercent(), body.velocity.z));
        // 7 more exceeds the 6 left, so health hits 0; the next hit is refused and only one death
        // is counted.
        Assert.True(hit(c, 7));
        Assert.False(hit(c, 1));
        Assert.Equal((0f, 1), (c.GetCurrentHealthPercent(), d.n));
        Assert.True(hit(dp, 2));
        // A second hit right after the first is refused while the player is invulnerable.
        Assert.False(hit(dp, 2));
        // Still invulnerable at 0.98 s, but after 1.02 s in total a hit lands again.
        Host.Run(0.98f, dt);
        Assert.True(dp.IsInvul());
        Host.Run(0.04f, dt);
        Assert.True(hit(dp, 1));
        // Health 5 - 2 - 1 + 1 gives 3, and adding 5 is expected to stop at the maximum of 5.
        dp.AddHealth(1);
        float h = p.GetHealth();
        dp.AddHealth(5);
        Assert.Equal((3f, 5f), (h, p.GetHealth()));
    }

    [Fact]
    public void HpPickupHealsThePlayerShowsItsEffectAndIsGone()
    {
        PlayerGlobal p = Scene.Player();
        HpPickup h = Scene.Target<HpPickup>(new Vector3(3, 0, 0));
        h.GetComponent<Collider>().isTrigger = true;
        // The Light is a marker on the effect prefab, so its spawned copy can be found.
        h.pickupPrefab = Host.Prefab("Fx");
        h.pickupPrefab.AddComponent<Light>();
        Scene.Target<Rigidbody>(new Vector3(3, 0, 0));     // a rock lying in it takes nothing
        Host.Frame(dt);
        // Health drops from 5 to 3 so that the heal shows as a rise to 4.
        hit(p.GetComponent<DamageablePlayer>(), 2);
        Assert.Null(Object.FindObjectOfType<Light>());
        // Moves the player along +x into the pickup's trigger.
        p.SetVelocity(Vector3.right * 5);
        Host.Run(0.5f, dt);
        // Unity's null check is expected to be true here, because the pickup destroys itself once
        // used.
        Assert.True(p.GetHealth() == 4 && h == null);
        Assert.Equal(new Vector3(3, 0, 0), Object.FindObjectOfType<Light>().transform.position);
    }

    [Fact]
    public void BellHitSwingsTogglesNightAndOnlyRingsWhileFading()
    {
        // nightTime is static and carries over from earlier tests, so it is reset first.
        LightNight.nightTime = false;
        Scene.Player();
        new GameObject("Shake").AddComponent<ScreenShake>();
        Bell bell = Scene.Target<Bell>(new Vector3(0, 0, 1.5f));
        bell.gameObject.AddComponent<Rigidbody>();
        bell.fadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        // The player settles before the swing.
        Host.Run(0.6f, dt);
        Scene.Press(KeyCode.V, 0.05f);
        Host.Run(0.2f, dt);
        // The first hit is expected to switch to night, post the change event and start a screen
        // fade.
        Assert.True(LightNight.nightTime && Scene.Posted("BellHitChangeToNight") && ScreenFade.instance.IsFading());
        // The hit swings the bell so that its forward vector tilts upward.
        Assert.True(bell.transform.forward.y > 0.1f);
        Assert.NotEqual(Vector3.zero, ScreenShake.instance.GetOffset());
        // A hit while the fade runs posts BellHitNoChange and leaves night as it is.
        hit(bell, 1);
        Assert.True(LightNight.nightTime && Scene.Posted("BellHitNoChange"));
        // After 2.5 s the fade has ended, so the next hit switches back to day.
        Host.Run(2.5f, dt);
        hit(bell, 1);
        Assert.True(!LightNight.nightTime && Scene.Posted("BellHitChangeToDay"));
    }
}
