/*
 * Plays player weapon attacks through simulated input and checks the damage dealt to targets, save
 * counters, weapon models and UI. Each test builds a player with Scene.Player and a weapon with
 * Scene.Sword, swaps attack components onto the weapon's object and places targets with enemy. It
 * then advances time at 60 frames per second while pressing keys: V for the light attack, B for
 * the heavy one, and C held with V for the rolling attack. Health is read as a fraction, so 0.9
 * after one light hit means a tenth was taken.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest
{
    const float dt = 1f / 60f;

    /// <summary>
    /// Makes a named child of g at a local offset; used for tips, bones and impact points.
    /// </summary>
    static Transform child(GameObject g, string n, Vector3 at)
    {
        Transform t = new GameObject(n).transform;
        t.SetParent(g.transform);
        t.localPosition = at;
        return t;
    }

    /// <summary>
    /// Creates an item with the given id and stack count and appends it to ItemDatabase's item
    /// array.
    /// </summary>
    internal static InventoryItem item(string id, int count)
    {
        InventoryItem it = new GameObject(id).AddComponent<InventoryItem>();
        it.id = id;
        it.stackCount = count;
        ItemDatabase.instance.items = ItemDatabase.instance.items.Append(it).ToArray();
        return it;
    }

    /// <summary>
    /// Places a target on the ground plane at (x, 0, z); the player is moved back to the origin in
    /// one test, so x and z are offsets from the player.
    /// </summary>
    static DamageableCharacter enemy(float x, float z) => Scene.Target<DamageableCharacter>(new Vector3(x, 0, z));
    static int count(string key) => GameSave.GetSaveData().GetCountKey(key);
    /// <summary>
    /// Returns the weapon references the player's WeaponControl holds now; this is re-read after a
    /// weapon is swapped or destroyed.
    /// </summary>
    static WeaponAttackReferences refs() => PlayerGlobal.instance.GetComponent<WeaponControl>().GetWeaponReferences();

    [Fact]
    public void LightAttackFromButtonHitsDamageableInReach()
    {
        Scene.Player();
        DamageableCharacter e = enemy(0, 1.5f);
        Host.Frames(3, dt);
        // A 0.05 s press of V is a single light slash; the target 1.5 units ahead loses a tenth of
        // its health, and the non-umbrella slash counter reaches 1.
        Scene.Press(KeyCode.V, 0.05f);
        Host.Run(0.5f, dt);
        Assert.Empty(Debug.Errors);
        Assert.Equal(0.9f, e.GetCurrentHealthPercent(), 3);
        Assert.Equal(1, count("slash_counter_non_umb"));
    }

    [Fact]
    public void HammerChargesSlamsWithEnchantAndRolls()
    {
        PlayerGlobal p = Scene.Player();
        new GameObject("Enchants").AddComponent<EnchantController>();
        WeaponAttackReferences w = Scene.Sword();
        GameObject pre = w.gameObject;
        w.lightAttack = pre.AddComponent<Weapon_HammerSwing>();
        var heavy = pre.AddComponent<_ChargeWeaponOverhead>();
        w.heavyAttack = heavy;
        // A chargeTime of 0.4 is reached within the 0.6 s hold below.
        heavy.chargeTime = 0.4f;
        heavy.baseDamage = 2;
        heavy.slamImpactPrefab = Host.Prefab("Slam");
        heavy.slamImpactPrefab.AddComponent<SlamImpact>();
        heavy.slamImpactPoint = child(pre, "SlamPoint", new Vector3(0, 0, 1.5f));
        w.rollAttack = pre.AddComponent<Weapon_HammerOverhead>();
        InventoryItem fire = item("fire", 1);
        fire.prefab = Host.Prefab("FireSlam");
        fire.prefab.AddComponent<SlamImpact>();
        DamageableCharacter near = enemy(0, 1.5f), far = enemy(0, 8);
        Host.Frames(3, dt);
        // Enchant slot 0 holds the fire item, whose prefab supplies the enchant's extra slam.
        PlayerEquipment.instance.SetEnchant(0, fire);
        Input.SetKey(KeyCode.B, true);
        Host.Run(0.6f, dt);
        Assert.True(p.IsDoingHeavyAttack());
        Input.SetKey(KeyCode.B, false);
        Host.Run(0.5f, dt);
        // Full charge 2 x 1.5 x enchant 1.25, the slam 2 (radius 3), the fire enchant's slam 1 (radius 12).
        Assert.Equal(10 - 3.75f - 2 - 1, near.GetCurrentHealthPercent() * 10, 3);
        // The far target at 8 units is outside the slam's radius 3 but inside the enchant's radius
        // 12. It therefore loses only the enchant slam's 1 of 10, leaving 0.9.
        Assert.Equal(0.9f, far.GetCurrentHealthPercent(), 3);
        Assert.Equal(5f, p.GetHealth());    // slams spare the player
        // Holding C while pressing V makes a rolling attack. It takes the near target from 3.25 to
        // 2 health out of 10, a loss of 1.25.
        Input.SetKey(KeyCode.C, true);
        Scene.Press(KeyCode.V, 0.1f);
        Assert.True(p.IsDoingRollingAttack());
        Host.Run(0.5f, dt);
        Assert.Equal(2f, near.GetCurrentHealthPercent() * 10, 3);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SpearAndThrustHitAtTheTipAfterWindup()
    {
        PlayerGlobal p = Scene.Player();
        WeaponAttackReferences w = Scene.Sword();
        Transform tip = child(w.gameObject, "Tip", new Vector3(0, 0, 3));
        var spear = w.gameObject.AddComponent<Weapon_Spear>();
        var thrust = w.gameObject.AddComponent<_ChargeWeaponThrust>();
        w.lightAttack = spear;
        w.heavyAttack = thrust;
        // Both attacks measure from a tip 3 units ahead with a 0.5 radius. The target at 3.2 is
        // 0.2 from the tip, so it is in reach; the side target at (1.2, 1) is about 2.3 away, so
        // it is not.
        spear.spearTip = thrust.spearTip = tip;
        spear.slashRadius = thrust.slashRadius = 0.5f;
        DamageableCharacter e = enemy(0, 3.2f), side = enemy(1.2f, 1);
        Host.Frames(3, dt);
        Input.SetKey(KeyCode.V, true);
        Host.Run(0.1f, dt);
        // With V still held after 0.1 s, nothing has been hit yet: the spear's hit comes only
        // after its windup.
        Assert.Equal(1f, e.GetCurrentHealthPercent());
        Input.SetKey(KeyCode.V, false);
        Host.Run(0.5f, dt);
        Assert.Equal(0.9f, e.GetCurrentHealthPercent(), 3);
        p.transform.position = Vector3.zero;    // back from the lunge
        // A 0.3 s press of B is the charged thrust, which takes another tenth.
        Scene.Press(KeyCode.B, 0.3f);
        Host.Run(0.5f, dt);
        Assert.Equal(0.8f, e.GetCurrentHealthPercent(), 3);
        Assert.Equal(1f, side.GetCurrentHealthPercent());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void UmbrellaClosesToSlashOpensAfterHolsteredCannot()
    {
        Scene.Player();
        WeaponAttackReferences w = Scene.Sword();
        w.wwiseWeaponType = "Umbrella";
        // The Canopy child carries the Animator whose close and open triggers are checked.
        child(w.gameObject, "Canopy", Vector3.zero).gameObject.AddComponent<Animator>();
        w.lightAttack = w.gameObject.AddComponent<Weapon_Umbrella>();
        DamageableCharacter e = enemy(0, 1.5f);
        Host.Frames(3, dt);
        Animator canopy = Object.FindObjectsOfType<Animator>().Single(a => a.name == "Canopy");
        Scene.Press(KeyCode.V, 0.05f);
        // The press sets close at once and clears the static open flag; once the slash is over,
        // open is set again and the umbrella slash counter is 1.
        Assert.True(canopy.IsTriggerSet("close") && !Weapon_Umbrella.open);
        Host.Run(0.5f, dt);
        Assert.True(canopy.IsTriggerSet("open") && Weapon_Umbrella.open);
        Assert.Equal(1, count("slash_counter_umb"));
        // Holstering clears open, and the press that follows must not hit: health stays at 0.9
        // from the first slash alone.
        refs().lightAttack.SetHolstered(true);
        Assert.False(Weapon_Umbrella.open);
        Scene.Press(KeyCode.V, 0.05f);
        Host.Run(0.5f, dt);
        Assert.Equal(0.9f, e.GetCurrentHealthPercent(), 3);
    }

    [Fact]
    public void ReloaderSlashRefillsTheArrowBarUntilFull()
    {
        Scene.Player();
        UIArrowEnergyBar bar = new GameObject("ArrowBar").AddComponent<UIArrowEnergyBar>();
        bar.cells = new[] { 0, 1, 2 }.Select(i => new GameObject().AddComponent<Image>()).ToArray();
        WeaponAttackReferences w = Scene.Sword();
        w.lightAttack = w.gameObject.AddComponent<Weapon_Reloader>();
        DamageableCharacter e = enemy(0, 1.5f);
        Host.Frames(3, dt);
        // The bar has three cells. Using 2 leaves one, so a second use of 2 fails, and only the
        // first cell stays lit.
        Assert.True(bar.UseCharge(2) && !bar.UseCharge(2));
        Assert.Equal(new[] { true, false, false }, bar.cells.Select(c => c.enabled));
        // Three light slashes refill the bar to full; the target ends with two tenths taken.
        for (int i = 0; i < 3; i++)
        {
            Scene.Press(KeyCode.V, 0.05f);
            Host.Run(0.4f, dt);
        }
        Assert.True(bar.HasMaxCharge() && bar.cells.All(c => c.enabled));
        Assert.Equal(0.8f, e.GetCurrentHealthPercent(), 3);
    }

    [Fact]
    public void UpgradedDaggersHitFurtherFollowHandsHideAndRagdoll()
    {
        PlayerGlobal p = Scene.Player();
        // With an upgrade_sword item registered, the main model is expected at scale (1.4, 1.1,
        // 1.2) and the plunging damage at 3.
        item("upgrade_sword", 1);
        WeaponAttackReferences w = Scene.Sword();
        w.lightAttack = w.gameObject.AddComponent<Weapon_Daggers>();
        w.heavyAttack = w.gameObject.AddComponent<_ChargeWeapon>();
        w.rollAttack = w.gameObject.AddComponent<Weapon_SwordOverhead>();
        w.lightAttack.color = Color.cyan;
        w.offhandWeaponModel = child(w.gameObject, "Offhand", Vector3.zero).gameObject;
        w.ragdollPrefab = Host.Prefab("Ragdoll");
        w.ragdollPrefab.AddComponent<Rigidbody>();
        WeaponControl wc = p.GetComponent<WeaponControl>();
        // The hand bones sit at ±0.5 on x; the offhand model is expected at the L bone's world
        // position.
        wc.mainBone = child(p.gameObject, "R", new Vector3(0.5f, 1, 0));
        wc.offhandBone = child(p.gameObject, "L", new Vector3(-0.5f, 1, 0));
        DamageableCharacter e = enemy(1.7f, 1);     // beside the player: out of reach of a plain slash
        Host.Frames(3, dt);
        w = refs();
        Assert.Equal(new Vector3(1.4f, 1.1f, 1.2f), w.mainWeaponModel.transform.localScale);
        Assert.Equal(Color.cyan, w.mainWeaponModel.GetComponent<MeshRenderer>().materials[0].GetColor("_GlowColor"));
        Assert.Equal(new Vector3(-0.5f, 1, 0), w.offhandWeaponModel.transform.position);
        Assert.Equal(3f, w.GetPlungingDamage());
        Scene.Press(KeyCode.V, 0.05f);
        // CanFinishSlash is false right after the press and turns true once the slash has run.
        Assert.False(w.CanFinishSlash());
        Host.Run(0.5f, dt);
        Assert.True(w.CanFinishSlash());
        Assert.Equal(0.85f, e.GetCurrentHealthPercent(), 3);
        // ShowWeapons(false) hides both models, but once showWeapons is set, the offhand stays
        // active.
        w.ShowWeapons(false);
        Assert.False(w.offhandWeaponModel.activeSelf || w.mainWeaponModel.activeSelf);
        w.showWeapons = true;
        w.ShowWeapons(false);
        Assert.True(w.offhandWeaponModel.activeSelf);
        // Ragdolling with Vector3.right spawns a ragdoll whose velocity is expected to be (1, 5,
        // 0); one frame later the weapon references are gone.
        w.BecomeRagdoll(Vector3.right);
        Host.Frame(dt);
        Assert.False(refs());
        Assert.Equal(new Vector3(1, 5, 0), Object.FindObjectsOfType<Rigidbody>().Single(r => r.name == "Ragdoll(Clone)").velocity);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TapInLockIsBufferedOnlySlashWindowHitsCancelDropsCharge()
    {
        PlayerGlobal p = Scene.Player();
        p.GetComponent<Rigidbody>().isKinematic = true;     // no lunge: the reach stays put
        WeaponAttackReferences w = Scene.Sword();
        w.heavyAttack = w.gameObject.AddComponent<_ChargeWeapon>();
        DamageableCharacter e = enemy(0, 1.5f), late = enemy(5, 0);
        Host.Frames(3, dt);
        Scene.Press(KeyCode.V, 0.05f);
        Host.Run(0.05f, dt);
        Scene.Press(KeyCode.V, 0.05f);      // in the first slash's lock: waits for it
        Host.Run(1f, dt);
        // Both slashes land, so the target loses two tenths.
        Assert.Equal(0.8f, e.GetCurrentHealthPercent(), 3);
        // late is moved into reach only after the slashes have ended, so the heavy attack below is
        // the only attack that could hit it.
        late.transform.position = new Vector3(0.5f, 0, 1.5f);
        Host.Run(0.5f, dt);
        Scene.Press(KeyCode.B, 0.3f);
        // Cancelling right after the 0.3 s press drops the charge, so neither target loses health.
        refs().heavyAttack.Cancel();
        Host.Run(0.5f, dt);
        Assert.Equal(0.8f, e.GetCurrentHealthPercent(), 3);
        Assert.Equal(1f, late.GetCurrentHealthPercent());
    }
}
