/*
 * Tests player equipment: the default weapons equipped at start, hand swaps that are saved and
 * reloaded, slot storage, and how enchants stack on damage. The scene helper builds an item
 * database, the player's hand and enchant components and the gamepad light. One frame has to run
 * before PlayerEquipment.instance and ItemDatabase.instance are used.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EquipmentTests : GameTest
{
    static InventoryItem item(string id, InventoryItem.Type type, GameObject prefab = null, int count = 1)
    {
        InventoryItem it = new GameObject(id).AddComponent<InventoryItem>();
        (it.id, it.itemType, it.prefab, it.stackCount) = (id, type, prefab, count);
        return it;
    }

    /// <summary>
    /// A weapon prefab with a child model and a sword as its light attack.
    /// </summary>
    static GameObject weapon(string name)
    {
        GameObject prefab = Host.Prefab(name);
        GameObject model = new GameObject(name + "Model");
        model.transform.SetParent(prefab.transform);
        WeaponAttackReferences refs = prefab.AddComponent<WeaponAttackReferences>();
        refs.mainWeaponModel = model;
        refs.lightAttack = prefab.AddComponent<Weapon_Sword>();
        return prefab;
    }

    // The items and the player with its hands, the gamepad light and the enchant slots.
    static (GameObject player, GamepadLightColorControl light) scene()
    {
        GameObject arrow = Host.Prefab("Arrow");
        // The arrow's color is what GetArrowColor is expected to report while it is equipped.
        arrow.AddComponent<_ArrowPower>().color = Color.red;
        GameObject items = new GameObject("Items");
        items.AddComponent<ItemDatabase>().items = new[]
        {
            item("sword", InventoryItem.Type.EquipRightHand, weapon("Sword")),
            item("daggers", InventoryItem.Type.EquipRightHand, weapon("Daggers")),
            item("arrow", InventoryItem.Type.EquipLeftHand, arrow), item("fire", InventoryItem.Type.EquipLeftHand),
            item("enchant_a", InventoryItem.Type.Enchant), item("upgrade_sword", InventoryItem.Type.Collectable),
        };
        items.AddComponent<Inventory>();
        GameObject player = new GameObject("Player");
        player.AddComponent<WeaponControl>();
        player.AddComponent<WeaponOffhandControl>();
        player.AddComponent<PlayerEquipment>();
        player.AddComponent<EnchantController>();
        GamepadLightColorControl light = new GameObject("Pad").AddComponent<GamepadLightColorControl>();
        light.daggerColor = Color.green;
        light.debugImage = light.gameObject.AddComponent<Image>();
        return (player, light);
    }

    [Fact]
    public void StartEquipsDefaultsAndWeaponChangesAreSaved()
    {
        var (player, light) = scene();
        GameSave save = GameSave.currentSave = new GameSave("e");
        // The first frame equips the sword and the arrow by default.
        Host.Frame(0.02f);
        PlayerEquipment eq = PlayerEquipment.instance;

        WeaponAttackReferences sword = player.GetComponentInChildren<WeaponAttackReferences>();
        Assert.Equal("Sword(Clone)", sword.name);
        Assert.Equal(3f, sword.GetPlungingDamage());
        Assert.Equal(Color.red, eq.GetArrowColor());
        // Defaults are not written to the save, so both ids stay null.
        Assert.Null(save.GetWeaponId() ?? save.GetArrowId());

        eq.SetRightHandWeapon("daggers");
        eq.SetLeftHandWeapon("fire");
        // No "hammer" item exists, so this call is expected to leave the daggers equipped.
        eq.SetRightHandWeapon("hammer");
        // After the swap, the old sword is destroyed and one weapon remains.
        Host.Run(1.5f, 0.02f);
        Assert.True(sword == null && player.GetComponentsInChildren<WeaponAttackReferences>().Length == 1);
        Assert.Equal(("daggers", "fire"), (save.GetWeaponId(), save.GetArrowId()));
        // Fire has no prefab, so the arrow color falls back to white.
        Assert.Equal(Color.white, eq.GetArrowColor());
        Assert.Equal(Color.green, light.debugImage.color);

        save.weaponId = "sword";
        // An empty arrow id is expected to load as the default arrow and be written back to the
        // save.
        save.arrowId = "";
        eq.LoadWeaponChoices();
        Assert.Equal(("sword", "arrow"), (eq.GetRightHandWeapon().id, eq.GetLeftHandWeapon().id));
        Assert.Equal("arrow", save.GetArrowId());
    }

    [Fact]
    public void SlotsRecordItemsAndAnEnchantHoldsOneSlot()
    {
        scene();
        Host.Frame(0.02f);
        PlayerEquipment eq = PlayerEquipment.instance;
        ItemDatabase db = ItemDatabase.instance;
        InventoryItem enchant = db.GetItem("enchant_a");

        // The alternate hand slots are expected to change the active right and left weapons.
        eq.SetWeapon(PlayerEquipment.PlayerEquipSlot.RightHandAlt, db.GetItem("daggers"));
        eq.SetWeapon(PlayerEquipment.PlayerEquipSlot.LeftHandAlt, db.GetItem("fire"));
        eq.SetWeapon(PlayerEquipment.PlayerEquipSlot.Enchant1, enchant);
        Assert.Equal(("daggers", "fire"), (eq.GetRightHandWeapon().id, eq.GetLeftHandWeapon().id));
        Assert.Equal(enchant, eq.GetItemInSlot(PlayerEquipment.PlayerEquipSlot.Enchant1));
        Assert.Null(eq.GetItemInSlot(PlayerEquipment.PlayerEquipSlot.Enchant2));

        // One enchant turns 10 damage into 12.5 and adds the upgrade to make 15; after slots 2 and
        // 1 are cleared, damage is back to 10, so slot 0 no longer holds it.
        eq.SetEnchant(0, enchant);
        eq.SetEnchant(1, enchant);
        Assert.Equal(12.5f, EnchantController.instance.DamageModifier(10f));
        eq.SetEnchant(2, db.GetItem("upgrade_sword"));
        Assert.Equal(15f, EnchantController.instance.DamageModifier(10f));
        eq.SetEnchant(2, null);
        eq.SetEnchant(1, null);
        Assert.Equal(10f, EnchantController.instance.DamageModifier(10f));
    }
}
