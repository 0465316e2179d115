// The start: does the host's part of one scene (what the engine and a scene file would do), then runs
// two seconds of frames through the engine stand-in and prints the log.
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Setup();
        Host.Run(2f, 1f / 60f);
    }

    /// <summary>
    /// Creates the camera, the boot objects and the player (its model with the animator and head look-at, its
    /// collider) with its items, as the first scene holds them.
    /// </summary>
    public static void Setup()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 10, -10);
        cam.transform.LookAt(Vector3.zero);
        cam.AddComponent<PostprocessingControl>();

        new GameObject("Boot").AddComponent<BootupMark>();
        new GameObject("Buttons").AddComponent<Buttons>();
        new GameObject("ControllerIcons").AddComponent<ControllerIcons>();

        GameObject canvas = new GameObject("UI_Canvas");
        UI_Canvas ui = canvas.AddComponent<UI_Canvas>();
        ui.gameUiRoot = new GameObject("GameUI").transform;
        ui.gameUiRootScreenSpace = new GameObject("GameUIScreen").transform;

        GameObject under = new GameObject("FadeUnderUI");
        Image underImage = under.AddComponent<Image>();
        GameObject fade = new GameObject("ScreenFade");
        fade.AddComponent<Image>();
        ScreenFade screenFade = fade.AddComponent<ScreenFade>();
        screenFade.fadeColor = Color.black;
        screenFade.underUI = underImage;

        GameObject items = new GameObject("Items");
        ItemDatabase database = items.AddComponent<ItemDatabase>();
        database.items = new InventoryItem[] { swordItem(), item("arrow", InventoryItem.Type.EquipLeftHand) };
        items.AddComponent<Inventory>();

        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        GameObject model = new GameObject("PlayerModel");
        model.transform.SetParent(player.transform);
        model.AddComponent<Animator>();
        model.AddComponent<AILookAtIK>();
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<DamageablePlayer>();
        player.AddComponent<PlayerGlobal>();
        player.AddComponent<WeaponControl>();
        player.AddComponent<WeaponOffhandControl>();
        player.AddComponent<PlayerEquipment>();
    }

    static InventoryItem item(string id, InventoryItem.Type type)
    {
        InventoryItem it = new GameObject("item_" + id).AddComponent<InventoryItem>();
        it.id = id;
        it.itemType = type;
        it.stackCount = 1;
        return it;
    }

    /// <summary>
    /// The sword item and its weapon prefab: the model, the references and the light attack.
    /// </summary>
    static InventoryItem swordItem()
    {
        InventoryItem sword = item("sword", InventoryItem.Type.EquipRightHand);
        GameObject prefab = Host.Prefab("Weapon_Sword");
        GameObject model = new GameObject("SwordModel");
        model.transform.SetParent(prefab.transform);
        model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        WeaponAttackReferences refs = prefab.AddComponent<WeaponAttackReferences>();
        refs.mainWeaponModel = model;
        refs.lightAttack = prefab.AddComponent<Weapon_Sword>();
        sword.prefab = prefab;
        return sword;
    }
}
