using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
    const float dt = 1f / 60f;

    [Fact]
    public void LightAttackFromButtonHitsDamageableInReach()
    {
        PlayerGlobal p = Scene.Player();
        DamageableCharacter enemy = Scene.Target<DamageableCharacter>(new Vector3(0, 0, 1.5f));
        Host.Frames(3, dt);
        Input.SetKey(KeyCode.V, true);
        Host.Frames(3, dt);
        Input.SetKey(KeyCode.V, false);
        Host.Run(0.5f, dt);
        Assert.Empty(Debug.Errors);
        Assert.Equal(0.9f, enemy.GetCurrentHealthPercent(), 3);
    }
}
