/*
 * Tests GameSave: keys, counts, equipment, night state, spawn points and play time written and
 * read back, the .bak fallback, numbered backups, and the binary, JSON and XML formats. scene()
 * rebuilds the objects a level holds so that loading has something to apply to, and Host.Reset
 * between a save and a load clears the scene in between. Files live under the persistent data path
 * in SAVEDATA, named Save_ plus the save's id, so each test uses its own id to keep its files
 * apart.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// Path of a save file in the SAVEDATA folder; an empty name gives the folder itself.
    /// </summary>
    static string file(string name) => Path.Combine(Application.persistentDataPath, "SAVEDATA", name);

    static InventoryItem item(string id, InventoryItem.Type type, int count)
    {
        InventoryItem it = new GameObject(id).AddComponent<InventoryItem>();
        (it.id, it.itemType, it.stackCount) = (id, type, count);
        return it;
    }

    // A level as the scene holds it: items, inventory, play time, night lights, a pot key and the player.
    static (GameObject night, GameObject potKey, GameObject player) scene()
    {
        GameObject items = new GameObject("Items");
        // Two right-hand and two left-hand items; the daggers and fire start unowned.
        items.AddComponent<ItemDatabase>().items = new[]
        {
            item("sword", InventoryItem.Type.EquipRightHand, 1), item("daggers", InventoryItem.Type.EquipRightHand, 0),
            item("arrow", InventoryItem.Type.EquipLeftHand, 1), item("fire", InventoryItem.Type.EquipLeftHand, 0),
        };
        items.AddComponent<Inventory>();
        items.AddComponent<GameTimeTracker>();
        GameObject night = new GameObject("NightLights");
        LightNight lights = new GameObject("Lights").AddComponent<LightNight>();
        lights.dayObjects = new GameObject[0];
        // The night list holds one object, so its active flag shows the night state after loading.
        lights.nightObjects = new[] { night };
        GameObject potKey = new GameObject("PotKey");
        // The pot key's saved position, which the load must restore after it is moved.
        potKey.transform.position = new Vector3(1, 0, 1);
        potKey.AddComponent<PotKey>();
        GameObject player = new GameObject("Player");
        player.AddComponent<PlayerGlobal>();
        player.AddComponent<WeaponControl>();
        player.AddComponent<WeaponOffhandControl>();
        player.AddComponent<PlayerEquipment>();
        return (night, potKey, player);
    }

    [Fact]
    public void SaveCarriesTheGameAcrossAReload()
    {
        LightNight.nightTime = false;
        scene();
        GameSave save = GameSave.currentSave = new GameSave("1");
        Host.Frame(0.5f);
        Inventory.instance.SetItemCount("daggers", 1);
        save.SetCountKey("daggers", 1);
        // 2 then -1 leaves fire at a count of 1.
        save.IncreaseCountKey("fire", 2);
        save.IncreaseCountKey("fire", -1);
        PlayerEquipment.instance.SetRightHandWeapon("daggers");
        PlayerEquipment.instance.SetLeftHandWeapon("fire");
        save.SetKeyState("door_a", true);
        LightNight.nightTime = true;
        save.SetSpawnPoint("lvl_Forest", "door_forest");
        // Play time is 0.5 + 2 = 2.5 s when saved; it shows as 00:00:02, and one more 0.5 s frame
        // after loading gives 3.
        Host.Run(2f, 0.5f);
        GameSave.SaveGameState();

        Host.Reset();
        (LightNight.nightTime, LevelSpawn.currentSpawnID) = (false, "");
        var (night, potKey, player) = scene();
        GameObject spawn = new GameObject("Spawn");
        spawn.transform.position = new Vector3(5, 0, 3);
        spawn.AddComponent<LevelSpawn>().spawnId = "door_forest";
        // Moved and switched off, so only the load can put it back.
        potKey.transform.position = Vector3.zero;
        potKey.SetActive(false);
        save = GameSave.currentSave = new GameSave("1");
        save.Load();
        save.LoadSpawnPoint();
        Host.Frame(0.5f);

        // An empty key name is expected to count as unlocked.
        Assert.True(save.IsLoaded() && save.IsKeyUnlocked("door_a") && save.IsKeyUnlocked(""));
        Assert.False(save.IsKeyUnlocked("door_b"));
        Assert.Equal(1, ItemDatabase.instance.GetItem("fire").stackCount);
        Assert.Equal("daggers", PlayerEquipment.instance.GetRightHandWeapon().id);
        Assert.Equal("fire", PlayerEquipment.instance.GetLeftHandWeapon().id);
        Assert.True(LightNight.nightTime && night.activeSelf);
        Assert.True(potKey.activeSelf && potKey.transform.position == new Vector3(1, 0, 1));
        Assert.Equal("lvl_Forest", save.GetSpawnScene());
        Assert.Equal(new Vector3(5, 0, 3), player.transform.position);
        Assert.Equal("00:00:02", save.GetGameTimeString());
        Assert.Equal(3f, GameTimeTracker.instance.GetTime());
    }

    [Fact]
    public void LoadResetsItemsAndSkipsUnownedOrUnknownItems()
    {
        scene();
        GameSave save = GameSave.currentSave = new GameSave("2");
        Host.Frame(0.1f);
        ItemDatabase.instance.GetItem("arrow").stackCount = 7;
        PlayerEquipment.instance.SetRightHandWeapon("daggers");
        // An id the item database lacks, to check that loading logs it and skips it.
        save.SetCountKey("shiny", 3);
        save.Save();
        PlayerEquipment.instance.SetRightHandWeapon("sword");
        // Loading is expected to reset the arrow's 7 to 1 and leave the equipped sword, while the
        // save still reports the daggers as its weapon.
        save.Load();

        Assert.Equal(1, ItemDatabase.instance.GetItem("arrow").stackCount);
        Assert.Equal("sword", PlayerEquipment.instance.GetRightHandWeapon().id);
        Assert.Equal(("daggers", 3), (save.GetWeaponId(), save.GetCountKey("shiny")));
        Assert.True(Logged("shiny is not a valid inventory item"));
    }

    [Fact]
    public void SpawnPointsTakeTheTemporaryOneFirst()
    {
        // Spawn points alone need no scene objects.
        GameSave save = new GameSave("3");
        save.SetSpawnPoint("lvl_A", "door_a");
        // A temporary point takes precedence over the saved one until it is cleared.
        save.SetTempSpawnPoint("lvl_B", "door_b");
        Assert.Equal(("lvl_B", "door_b"), (save.GetSpawnScene(), save.GetSpawnID()));
        save.LoadSpawnPoint();
        Assert.Equal("door_b", LevelSpawn.currentSpawnID);
        save.ClearTempSpawn();
        Assert.Equal(("lvl_A", "door_a"), (save.GetSpawnScene(), save.GetSpawnID()));
        save.LoadSpawnPoint();
        Assert.Equal("door_a", LevelSpawn.currentSpawnID);
    }

    [Fact]
    public void SafeSaveBacksUpAndLoadFallsBackToBak()
    {
        GameSave save = new GameSave("4");
        for (int i = 0; i < 22; i++)
        {
            save.SetCountKey("n", i);
            save.Save();
        }
        // 22 saves leave 21 numbered backups, and backup0 holds the latest count, 21.
        Assert.Equal(21, Directory.GetFiles(file(""), "Save_4_backup*.sav").Length);
        GameSave backup0 = new GameSave("4_backup0");
        Assert.True(backup0.LoadBinary());
        Assert.Equal(21, backup0.GetCountKey("n"));

        // A .sav holding a type outside the binder's list, or garbage, or none: the .bak is read.
        using (FileStream f = File.Create(file("Save_4.sav")))
            new BinaryFormatter().Serialize(f, new List<int> { 1 });
        // The .sav now holds a List<int>, which CanReadFile refuses.
        Assert.False(save.CanReadFile(file("Save_4.sav")));
        // The three steps cover an unreadable type, text garbage and a missing .sav, and each time
        // the safe load reads 21 from the .bak.
        for (int step = 0; step < 3; step++)
        {
            GameSave loaded = new GameSave("4");
            Assert.True(loaded.LoadBinarySafe());
            Assert.Equal(21, loaded.GetCountKey("n"));
            if (step == 0) File.WriteAllText(file("Save_4.sav"), "garbage");
            else File.Delete(file("Save_4.sav"));
        }
        // The plain load has no fallback, so it fails once the .sav is gone.
        Assert.False(new GameSave("4").LoadBinary());

        save.Save();
        Assert.True(save.LoadBinarySafe());
        // Erasing removes what the safe load would read, so it fails and logs.
        save.Erase();
        Assert.False(save.LoadBinarySafe());
        Assert.True(Logged("GAMESAVE: Failed Load"));
    }

    [Fact]
    public void UnreadableSaveIsDumpedAndFailedWriteLogged()
    {
        GameSave save = new GameSave("5");
        save.SetSpawnPoint("lvl_A", "door_a");
        save.Save();
        File.Delete(file("Save_5.bak"));
        // A .bak that reads back empty is expected to make the save dump its data as text and skip
        // the numbered backup.
        File.CreateSymbolicLink(file("Save_5.bak"), "/dev/null");
        save.SetCountKey("n", 2);
        save.Save();
        Assert.Contains("lvl_A", File.ReadAllText(Path.Combine(dataPath, "save_dump.txt")));
        Assert.False(File.Exists(file("Save_5_backup1.sav")));

        File.Delete(file("Save_5.bak"));
        // A directory where the .bak should be makes the write fail; the error is written to
        // Save_Error.txt and logged.
        Directory.CreateDirectory(file("Save_5.bak"));
        save.Save();
        Assert.Contains("End of file", File.ReadAllText(Path.Combine(dataPath, "Save_Error.txt")));
        Assert.NotEmpty(Debug.Errors);
    }

    [Fact]
    public void BinaryJsonAndXmlFormatsRoundTrip()
    {
        GameSave save = new GameSave("6");
        save.SetKeyState("key", true);
        save.SetCountKey("n", 4);
        save.SaveBinary();
        save.SaveJSON();
        GameSave bin = new GameSave("6"), json = new GameSave("6"), xml = new GameSave("6");
        Assert.True(bin.LoadBinary());
        json.LoadJSON();
        // Written by hand, with an empty spawn scene, which is expected to load as
        // lvl_HallOfDoors.
        var data = new GameSave.GameSaveData { boolKeys = new List<string> { "key" }, intKeys = new List<GameSave.IntKey> { new GameSave.IntKey("n", 4) }, spawnScene = "" };
        using (StreamWriter w = new StreamWriter(Path.Combine(dataPath, "Save_6.xml")))
            new XmlSerializer(typeof(GameSave.GameSaveData)).Serialize(w, data);
        xml.LoadXML();
        foreach (GameSave g in new[] { bin, json, xml })
            Assert.True(g.IsLoaded() && g.IsKeyUnlocked("key") && g.GetCountKey("n") == 4);
        Assert.Equal("lvl_HallOfDoors", xml.GetSpawnScene());
    }
}
