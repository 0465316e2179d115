/*
 * Tests the hookshot end to end: aim by holding Q, release to fire, then pull, slash, recall or
 * hit a wall. The player helper builds the hookshot prefab with hook, chain and chain mesh
 * children and puts it on the "arrow" item, so it is what the left hand equips. Each test checks
 * that input is paused during the shot and released when it ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HookshotTests : GameTest
{
    const float dt = 1f / 60f;

    // The hookshot prefab on the start's "arrow" item (equipped in the left hand), its hook and chain.
    static PlayerGlobal player()
    {
        PlayerGlobal p = Scene.Player();
        GameObject hp = Host.Prefab("Hookshot");
        Hookshot h = hp.AddComponent<Hookshot>();
        foreach (string n in new[] { "HookModel", "Chain", "ChainMesh" })
        {
            GameObject c = new GameObject(n);
            c.transform.SetParent(hp.transform);
            // Only the Chain child gets a LineRenderer, which the chain helper checks to see if
            // the chain is shown.
            Renderer r = n == "Chain" ? c.AddComponent<LineRenderer>() : c.AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material(Shader.Find("Standard"));
            h.chainObject = c;
        }
        // The pull stops after 10 units or half a second.
        h.maxPullDistance = 10;
        h.maxPullTime = 0.5f;
        h.arrowPrefab = Host.Prefab("Hook").AddComponent<HookshotArrow>();
        ItemDatabase.instance.GetItem("arrow").prefab = hp;
        return p;
    }

    /// <summary>
    /// True once any posted sound event has this name.
    /// </summary>
    static bool sound(string e) => AkSoundEngine.PostedEvents.Any(x => x.eventName == e);
    static bool near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.1f;
    static bool chain() => Object.FindObjectOfType<LineRenderer>().enabled;

    /// <summary>
    /// Three frames let the scene start, then Q is held for the aim time and one more frame fires.
    /// </summary>
    static void shoot(float aim)
    {
        Host.Frames(3, dt);
        Scene.Press(KeyCode.Q, aim);
        Host.Frame(dt);
    }

    [Fact]
    public void AimReleaseHitPullsPlayerToPostPlusOffset()
    {
        PlayerGlobal p = player();
        Scene.Target<Damageable>(new Vector3(0, 0, 6)).gameObject.AddComponent<HookshotPost>().offset = Vector3.up;
        p.gameObject.AddComponent<IceController>();
        p.GetComponent<Rigidbody>().velocity = Vector3.forward;     // sliding on ice
        // After aiming 0.3 s the shot is out, input is paused and the chain is shown.
        shoot(0.3f);
        Assert.True(p.InputPaused() && chain());
        Host.Run(1f, dt);
        Vector3 at = p.transform.position;
        Host.Run(0.5f, dt);
        Assert.Equal(at, p.transform.position);     // the pull left no slide
        // Pulled 0.9 of the way to where the hook caught the post, raised by the offset.
        Assert.True(near(new Vector3(0, 0.76f, 4.9f), at));
        Assert.True(sound("HookShotGrab") && sound("HookShotEnd"));
        Assert.False(p.InputPaused() || chain());
        Assert.Null(Object.FindObjectOfType<HookshotArrow>());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void PullFollowsMovingTargetAndTapDashSlashes()
    {
        PlayerGlobal p = player();
        WeaponAttackReferences w = Scene.Sword();
        w.hookshotAttack = w.gameObject.AddComponent<_ChargeWeapon>();
        w.hookshotAttack.debugId = "hookshot";
        DamageableCharacter e = Scene.Target<DamageableCharacter>(new Vector3(0, 0, 6));
        shoot(0.3f);
        // A quarter second into the pull the target moves 2 units; the pull is expected to end
        // near its new place.
        Host.Run(0.25f, dt);
        e.transform.position = new Vector3(2, 0, 6);
        var behind = Scene.Target<DamageableCharacter>(p.transform.position + p.transform.forward);   // the pull turns the player away from the hook
        // A short V tap during the pull is expected to slash the hooked target only, not the one
        // set behind the player.
        Scene.Press(KeyCode.V, 0.05f);
        Assert.True(sound("HookShotSlash"));
        Host.Run(1f, dt);
        Assert.True(near(new Vector3(1.9f, 0, 4.9f), p.transform.position));
        Assert.True(e.GetCurrentHealthPercent() < 1 && behind.GetCurrentHealthPercent() == 1);
        Assert.False(p.InputPaused());
    }

    [Fact]
    public void UpgradedHookFiresSoonerAndAMissOrAWallRecallsIt()
    {
        PlayerGlobal p = player();
        // With the upgrade, a 0.08 s aim is enough to fire.
        WeaponTests.item("upgrade_hook", 1);
        new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(5, 0, 0);
        // Facing forward misses everything, so the hook returns with no hit sound.
        shoot(0.08f);
        Assert.True(p.InputPaused());
        Host.Run(1f, dt);
        Assert.True(sound("HookShotReturn") && !sound("HookShotHit"));
        Assert.False(p.InputPaused());
        // Facing the wall, the hook hits it, and the player is expected not to move.
        p.SetForward(Vector3.right);
        shoot(0.08f);
        Host.Run(1f, dt);
        Assert.True(sound("HookShotHit"));
        Assert.Equal(Vector3.zero, p.transform.position);
        Assert.False(p.InputPaused());
        Assert.Null(Object.FindObjectOfType<HookshotArrow>());
        Assert.Empty(Debug.Errors);
    }
}
