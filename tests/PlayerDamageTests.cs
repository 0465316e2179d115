using UnityEngine;
using Xunit;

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
