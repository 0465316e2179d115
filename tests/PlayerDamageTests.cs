using UnityEngine;
using Xunit;

/// <summary>The player scene the tests of issue 7 share: the start's scene, the player's animator and head IK, and targets.</summary>
static class Scene
{
    public static PlayerGlobal Player()
    {
        Program.Setup();
        PlayerGlobal p = PlayerGlobal.instance;
        p.animator = p.gameObject.AddComponent<Animator>();
        p.gameObject.AddComponent<AILookAtIK>();
        return p;
    }

    // The start's sword prefab, to add attacks to before it is equipped.
    public static WeaponAttackReferences Sword() => ItemDatabase.instance.GetItem("sword").prefab.GetComponent<WeaponAttackReferences>();

    public static T Target<T>(Vector3 at) where T : Component
    {
        GameObject g = new GameObject(typeof(T).Name);
        g.transform.position = at;
        g.AddComponent<SphereCollider>();
        return g.AddComponent<T>();
    }

    public static void Press(KeyCode k, float seconds)
    {
        Input.SetKey(k, true);
        Host.Run(seconds, 1f / 60f);
        Input.SetKey(k, false);
    }
}

public class PlayerDamageTests : GameTest
{
    const float dt = 1f / 60f;

    [Fact]
    public void GravediggerWaitsForSlashHeavyAndRoll()
    {
        PlayerGlobal p = Scene.Player();
        WeaponAttackReferences sword = Scene.Sword();
        _ChargeWeapon heavy = sword.gameObject.AddComponent<_ChargeWeapon>();
        sword.heavyAttack = heavy;
        sword.rollAttack = sword.gameObject.AddComponent<Weapon_SwordOverhead>();
        GravediggerDamageable g = Scene.Target<GravediggerDamageable>(new Vector3(0, 0, 1.5f));
        Cutscene[] cuts = new Cutscene[3];
        for (int i = 0; i < 3; i++) cuts[i] = new GameObject("Cut" + i).AddComponent<Cutscene>();
        g.slashDoneCutscene = cuts[0]; g.heavyDoneCutscene = cuts[1]; g.rollDoneCutscene = cuts[2];
        Text3DAreaTriggered prompt = new GameObject("PromptHeavy").AddComponent<Text3DAreaTriggered>();
        prompt.textObject = new GameObject("Text");
        g.tutPromptHeavy = prompt;
        Host.Frames(3, dt);
        Scene.Press(KeyCode.V, 0.05f);
        Host.Run(0.5f, dt);
        Assert.True(Logged("Cutscene: Cut0"));
        g.WaitForHeavy();
        Assert.True(prompt.textObject.activeSelf);
        Scene.Press(KeyCode.B, 2.5f);
        Host.Run(0.5f, dt);
        foreach (var l in Debug.Lines) System.Console.WriteLine(l);
        Assert.Empty(Debug.Errors);
        Assert.True(Logged("Cutscene: Cut1"));
        Assert.False(prompt.textObject.activeSelf);
    }
}
