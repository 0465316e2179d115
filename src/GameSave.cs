/*
 * Keeps one game's progress in memory and writes it to, or reads it from, files under
 * Application.persistentDataPath that are named by saveId. The progress covers true flags, integer
 * counts, the spawn point, weapon and arrow ids, play time and night state. Setters change the
 * live dictionaries and fields. Saving goes through populateDataStructure, which copies those
 * values and some scene singletons into a GameSaveData. Loading fills saveData and then calls
 * absorbLoadedData, which rebuilds the dictionaries and pushes values into inventory, equipment
 * and lighting. The default save writes a .bak, reads it back to check it, copies it over the .sav
 * and adds a rotating numbered backup; the default load tries the .sav first, then the .bak.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class GameSave
{

    /// <summary>
    /// Shared instance returned by GetSaveData and replaced by CreateNewSave.
    /// </summary>
    public static GameSave currentSave;

    /// <summary>
    /// Persistent spawn pair, written to the save as Scene and Door.
    /// </summary>
    string spawnScene;
    string spawnId;
    /// <summary>
    /// Temporary spawn pair; while tempSpawn is true, GetSpawnScene, GetSpawnID and LoadSpawnPoint
    /// prefer it over the persistent pair. It is never written to a save file.
    /// </summary>
    string spawnSceneT;
    string spawnIdT;
    bool tempSpawn;
    /// <summary>
    /// Slot id inserted into every file name; for example "1" gives SAVEDATA/Save_1.sav.
    /// </summary>
    public string saveId = "";

    /// <summary>
    /// Fallback equipment ids; populateDataStructure overwrites them in the snapshot with the ids
    /// held by PlayerEquipment when that has an item in hand.
    /// </summary>
    public string weaponId;
    public string arrowId;

    /// <summary>
    /// Index of the next numbered backup file. It runs from 0 to maxBackupCount inclusive and then
    /// wraps, so one slot uses up to 21 files. It is not persisted and starts at 0 for each
    /// instance.
    /// </summary>
    int backupNumber;
    const int maxBackupCount = 20;

    /// <summary>
    /// Serializable snapshot of one save. The Xml attributes set the element and attribute names
    /// that LoadXML reads; BinaryFormatter and JsonUtility use the fields themselves.
    /// </summary>
    [System.Serializable]
    public class GameSaveData
    {
        /// <summary>
        /// Holds only the ids whose flag was true; an absent id means false.
        /// </summary>
        [XmlArray("BoolKeys")]
        [XmlArrayItem("Key")]
        public List<string> boolKeys;

        /// <summary>
        /// Counters stored as a list of id/value pairs; absorbLoadedData rebuilds countKeys from
        /// it.
        /// </summary>
        [XmlArray("IntKeys")]
        [XmlArrayItem("Key")]
        public List<IntKey> intKeys;

        [XmlAttribute("Scene")]
        public string spawnScene;

        [XmlAttribute("Door")]
        public string spawnDoor;

        /// <summary>
        /// Elapsed play time in seconds, as GetGameTimeString reads it.
        /// </summary>
        [XmlAttribute("GameTime")]
        public float gameTime;

        [XmlAttribute("MeleeWeapon")]
        public string weapon;

        [XmlAttribute("RangedWeapon")]
        public string arrows;

        [XmlAttribute("NightState")]
        public bool night;

        /// <summary>
        /// Logs both key lists, the scene and the door. Both lists must be non-null, which holds
        /// for any snapshot built by populateDataStructure.
        /// </summary>
        public void Print()
        {
            Debug.Log("GAMESAVE: bool keys: ");
            for (int i = 0; i < boolKeys.Count; i++)
            {
                Debug.Log(" - key[bool]: " + boolKeys[i]);
            }
            Debug.Log("GAMESAVE: int keys: ");
            for (int i = 0; i < intKeys.Count; i++)
            {
                Debug.Log(" - key[int]: " + intKeys[i].id + " Value: " + intKeys[i].value);
            }
            Debug.Log("GAMESAVE: spawnScene: " + spawnScene);
            Debug.Log("GAMESAVE: spawnDoor: " + spawnDoor);
        }

        /// <summary>
        /// Builds the same text as Print as one newline-separated string; writeErrorToDisk writes
        /// it to the error file.
        /// </summary>
        public string PrintLines()
        {
            string v = "";

            v += "GAMESAVE: bool keys: \n";
            for (int i = 0; i < boolKeys.Count; i++)
            {
                v += " - key[bool]: " + boolKeys[i] + "\n";
            }
            v += "GAMESAVE: int keys: \n";
            for (int i = 0; i < intKeys.Count; i++)
            {
                v += " - key[int]: " + intKeys[i].id + " Value: " + intKeys[i].value + "\n";
            }
            v += "GAMESAVE: spawnScene: " + spawnScene + "\n";
            v += "GAMESAVE: spawnDoor: " + spawnDoor + "\n";
            return v;
        }

    }

    [System.Serializable]
    public struct IntKey
    {
        public string id;
        public int value;

        public IntKey(string i, int v)
        {
            id = i;
            value = v;
        }
    }

    /// <summary>
    /// Limits what BinaryFormatter may create while reading a save to the exact types listed below.
    /// Any other type, or a name that does not resolve, throws SerializationException, which every
    /// load path here catches and treats as a failed read.
    /// </summary>
    sealed class SaveDataBinder : SerializationBinder
    {
        static readonly Type[] allowedTypes =
        {
            typeof(GameSaveData),
            typeof(IntKey),
            typeof(IntKey[]),
            typeof(List<string>),
            typeof(List<IntKey>),
            typeof(string[])
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the assembly-qualified name and yields null when no such type can be found.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            // Array.IndexOf compares Type objects for equality, so only exact matches pass;
            // List<int>, for example, is rejected.
            if (type == null || Array.IndexOf(allowedTypes, type) < 0)
            {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }
    }

    /// <summary>
    /// Last snapshot loaded or written. GetNightState and GetGameTime read from it, so they reflect
    /// the last save or load rather than the live game.
    /// </summary>
    GameSaveData saveData = new GameSaveData();
    /// <summary>
    /// Live integer counters keyed by id; GetCountKey reads a missing id as 0.
    /// </summary>
    public Dictionary<string, int> countKeys = new Dictionary<string, int>();
    /// <summary>
    /// Live flags keyed by id; a missing id reads as false, and only true entries are saved.
    /// </summary>
    public Dictionary<string, bool> boolKeys = new Dictionary<string, bool>();

    public GameSave(){

    }

    /// <summary>
    /// Creates an instance for a given slot; currentSave is not changed.
    /// </summary>
    public GameSave(string id)
    {
        saveId = id;
    }

    /// <summary>
    /// Replaces any existing shared instance with a fresh one whose saveId is empty.
    /// </summary>
    static public GameSave CreateNewSave()
    {
        currentSave = new GameSave();
        return currentSave;
    }

    /// <summary>
    /// Returns the shared instance, creating it on first use.
    /// </summary>
    static public GameSave GetSaveData()
    {
        if (currentSave == null)
        {
            return CreateNewSave();

        }
        return currentSave;
    }

    /// <summary>
    /// Reads from the last saved or loaded snapshot, not from LightNight.
    /// </summary>
    public bool GetNightState()
    {
        return saveData.night;
    }

    public void SetNightState(bool value){
        saveData.night = value;
    }

    /// <summary>
    /// Stores the flag and autosaves only when the stored value actually changes. Setting false on
    /// a missing id adds nothing, because a missing id already reads as false. For example,
    /// SetKeyState("gate", true, true) on a fresh save adds the key and saves; a second identical
    /// call does nothing.
    /// </summary>
    public void SetKeyState(string id, bool state, bool save = false)
    {
        if (boolKeys.ContainsKey(id))
        {
            if (boolKeys[id] != state)
            {
                boolKeys[id] = state;
                if (save)
                {
                    AutoSave();
                }
            }
        }
        else
        {
            if (state)
            {
                boolKeys.Add(id, state);
                if (save)
                {
                    AutoSave();
                }
            }
        }
    }

    /// <summary>
    /// A null or empty id counts as unlocked. The GetSaveData call only makes sure currentSave
    /// exists; the lookup uses this instance's dictionary.
    /// </summary>
    public bool IsKeyUnlocked(string id)
    {
        if (id == null || id == "")
        {
            return true;
        }
        GetSaveData();
        return boolKeys.ContainsKey(id) && boolKeys[id];
    }

    /// <summary>
    /// Adds quantity to the counter, or creates it with that quantity; a negative quantity lowers
    /// it, and no bounds are applied.
    /// </summary>
    public void AddToCountKey(string id, int quantity = 1)
    {
        if (countKeys.ContainsKey(id))
            countKeys[id] += quantity;
        else
            countKeys.Add(id, quantity);
    }

    /// <summary>
    /// Overwrites the counter, or creates it, with the given value.
    /// </summary>
    public void SetCountKey(string id, int value = 1)
    {
        if (countKeys.ContainsKey(id))
            countKeys[id] = value;
        else
            countKeys.Add(id, value);
    }

    /// <summary>
    /// Behaves the same as AddToCountKey: it adds to an existing counter or creates one.
    /// </summary>
    public void IncreaseCountKey(string id, int value = 1)
    {
        if (countKeys.ContainsKey(id))
            countKeys[id] += value;
        else
            countKeys.Add(id, value);
    }

    /// <summary>
    /// Returns the count associated with an integer key
    /// </summary>
    /// <param name="id">The save ID defined in the inspector</param>
    /// <returns>The count as an integer</returns>
    public int GetCountKey(string id)
    {
        // Ensures currentSave exists; the lookup below still reads this instance.
        GetSaveData();
        if (countKeys.ContainsKey(id))
            return countKeys[id];

        return 0;
    }

    /// <summary>
    /// Takes effect in the file on the next save through populateDataStructure. It does not clear
    /// tempSpawn, so a pending temporary spawn still wins in the getters.
    /// </summary>
    public void SetSpawnPoint(string scene, string id)
    {
        Debug.Log("SetSpawnPoint: " + id);
        spawnScene = scene;
        spawnId = id;
    }

    /// <summary>
    /// Sets the temporary pair and makes it active until ClearTempSpawn is called.
    /// </summary>
    public void SetTempSpawnPoint(string scene, string id)
    {
        Debug.Log("SetTempSpawnPoint: " + id);
        spawnSceneT = scene;
        spawnIdT = id;
        tempSpawn = true;
    }

    /// <summary>
    /// Returns the currently active scene the player should spawn into
    /// </summary>
    /// <returns></returns>
    public string GetSpawnScene()
    {
        // The temporary scene is returned as it is, even when it is empty.
        if (tempSpawn)
        {
            return spawnSceneT;

        }
        else
        {
            return spawnScene;
        }
    }

    /// <summary>
    /// Returns the current LevelSpawn ID the player should have
    /// </summary>
    /// <returns></returns>
    public string GetSpawnID()
    {
        if (tempSpawn)
        {
            return spawnIdT;

        }
        else
        {
            return spawnId;
        }
    }

    /// <summary>
    /// Returns the getters to the persistent pair; spawnSceneT and spawnIdT keep their values.
    /// </summary>
    public void ClearTempSpawn()
    {
        tempSpawn = false;
    }

    /// <summary>
    /// Copies the chosen spawn id into LevelSpawn.currentSpawnID. An empty temporary id falls back
    /// to the persistent one, and when both are empty the current value is left as it was.
    /// </summary>
    public void LoadSpawnPoint()
    {
        Debug.Log("Load spawn LevelSpawn.currentSpawnID: " + LevelSpawn.currentSpawnID);

        if (tempSpawn)
        {
            if (spawnIdT != "")
            {
                LevelSpawn.currentSpawnID = spawnIdT;
            }else
            {
                if (spawnId != "")
                {
                    LevelSpawn.currentSpawnID = spawnId;
                }
            }
            Debug.Log("Temp spawn LevelSpawn.currentSpawnID: " + LevelSpawn.currentSpawnID + " spawnIdT: " + spawnIdT);
        }
        else if (spawnId != "")
        {
            LevelSpawn.currentSpawnID = spawnId;
            Debug.Log("Override spawn LevelSpawn.currentSpawnID: " + LevelSpawn.currentSpawnID + " with: " + spawnId);
        }
    }

    /// <summary>
    /// Returns seconds from the last saved or loaded snapshot.
    /// </summary>
    public float GetGameTime()
    {
        return saveData.gameTime;
    }

    public string GetGameTimeString()
    {
        // Only the Hours component is shown, so whole days drop out; 90061 seconds is 1 day
        // 01:01:01 and formats as "01:01:01".
        var t = TimeSpan.FromSeconds(saveData.gameTime);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
    }

    public string GetWeaponId()
    {
        return weaponId;
    }

    public string GetArrowId()
    {
        return arrowId;
    }

    /// <summary>
    /// Every save through Save, AutoSave or SaveGameState ends in SaveBinarySafe.
    /// </summary>
    public void Save()
    {
        SaveBinarySafe();
    }

    /// <summary>
    /// Writes the .sav directly, then one numbered backup only if that write succeeded. There is no
    /// .bak step and no read-back check.
    /// </summary>
    public void SaveBinary()
    {
        string destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".sav");
        string dir = Path.Combine(Application.persistentDataPath, "SAVEDATA");
        if (!(Directory.Exists(dir)))
        {
            Directory.CreateDirectory(dir);
        }
        var startTime = Time.time;
        GameSaveData dataToSave = populateDataStructure();
        bool save_success = true;
        Debug.Log("Save file: " + destination);
        try
        {
            using (FileStream fsWrite = new FileStream(destination, FileMode.OpenOrCreate))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fsWrite, dataToSave);
                fsWrite.Close();
            }
            save_success = true;

        }
        catch (Exception e)
        {
            save_success = false;
            Debug.LogError("ERROR: exeption while saving: " + e.Message + " " + e.ToString());
            // Writing the error file can itself throw, so it is wrapped to keep exceptions from
            // leaving the save call.
            try
            {
                writeErrorToDisk("saving",e);
            }
            catch (Exception e2)
            {
                Debug.Log("Couldnt write error to file: " + e2.ToString());
            }
        }

        if (save_success)
        {
            try
            {
                using (FileStream fsWrite = new FileStream(Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId +"_backup"+backupNumber+".sav"), FileMode.OpenOrCreate))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(fsWrite, dataToSave);
                    fsWrite.Close();
                }
                // Rotation example: after writing _backup20, backupNumber becomes 21, which
                // exceeds 20, so it resets and the next backup overwrites _backup0.
                backupNumber++;
                if (backupNumber > maxBackupCount)
                { 
                    backupNumber = 0;
                }

            }
            catch (Exception e)
            {  
                Debug.LogError("ERROR: exeption while backing up save via copy: " + e.Message + " " + e.ToString());
                try
                {
                    writeErrorToDisk("saving_backup",e);
                }
                catch (Exception e2)
                {
                    Debug.Log("Couldnt write error to file during backup: " + e2.ToString());
                }
            }

            // saveData is replaced only after a successful write, so GetGameTime and GetNightState
            // keep the previous values when saving fails.
            saveData = dataToSave;
        }


        var endTime = Time.time;

        endTime = endTime - startTime;
        Debug.Log("Saved file, took: " + endTime + " seconds - success: " + save_success);
    }

    public void AutoSave()
    {
        Debug.Log("SAVING GAME... autosave on scene change");
        Save();
    }

    /// <summary>
    /// Saves the shared instance; if none exists, it first creates an empty one whose files use an
    /// empty saveId.
    /// </summary>
    static public void SaveGameState()
    {
        Debug.Log("SAVING GAME...");
        GetSaveData().Save();
    }

    /// <summary>
    /// Erases all save data for the save slot, typically called New Game
    /// </summary>
    public void Erase()
    {
        // Deletes only the .sav and .bak of this slot; numbered _backupN files and the in-memory
        // dictionaries are left as they are.
        string destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".sav");
        Debug.Log("ERASE FILE: " + destination);

        if (File.Exists(destination))
            File.Delete(destination);

        destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".bak");
        Debug.Log("ERASE FILE (BAK): " + destination);
        if (File.Exists(destination))
            File.Delete(destination);
    }

    /// <summary>
    /// Set by each load path. absorbLoadedData applies saveData only when this is true.
    /// </summary>
    bool didLoad;
    public bool IsLoaded()
    {
        return didLoad;
    }

    public void Load(bool inGame = true)
    {
        // The path is built here only for the log; LoadBinarySafe builds its own paths.
        string destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".sav");
        Debug.Log("Load file: " + destination);
        LoadBinarySafe(inGame);
    }

    /// <summary>
    /// Writes the snapshot as JSON to SAVEDATA/Save_&lt;id&gt;.json. It relies on SAVEDATA already
    /// existing; a missing folder raises an exception that is caught and logged as a failed save.
    /// saveData is not updated.
    /// </summary>
    public void SaveJSON()
    {
        string destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".json");
        var startTime = Time.time;

        bool saveSuccess = false;
        string jsonData = JsonUtility.ToJson(populateDataStructure());
        try
        {
            System.IO.File.WriteAllText(destination, jsonData);
            saveSuccess = true;

        }
        catch (Exception e)
        {
            saveSuccess = false;
            Debug.LogError("ERROR: from saving JSON: " + e.Message + " " + e.ToString());
        }

        // startTime is reused here to hold the elapsed time.
        startTime = Time.time - startTime;
        if (saveSuccess)
        {
            Debug.Log("Saved file, took: " + startTime + " seconds");
        }else
        {
            Debug.Log("Save failed");
        }
    }

    /// <summary>
    /// On a read or parse failure, didLoad becomes false, and absorbLoadedData still runs, clearing
    /// both dictionaries and resetting the spawn scene to its default.
    /// </summary>
    public void LoadJSON(bool inGame = true)
    {
        string destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".json");
        Debug.Log("Load file: " + destination);
        try
        {
            string jsonData = System.IO.File.ReadAllText(destination);
            saveData = JsonUtility.FromJson<GameSaveData>(jsonData);
            didLoad = true;
            Debug.Log("GAMESAVE: Found File JSON");
        }
        catch (Exception e)
        {
            Debug.LogError("ERROR: exeption while loading JSON file: " + e.Message + " " + e.ToString());
            didLoad = false;
        }

        absorbLoadedData(inGame);

        if (didLoad)
        {
            saveData.Print();
        }
        else
            Debug.Log("GAMESAVE: Failed Load");
    }


    public void LoadXML(bool inGame = true)
    {
        // This file sits in the persistentDataPath root, not in SAVEDATA.
        string destination = Path.Combine(Application.persistentDataPath, "Save_" + saveId + ".xml");
        Debug.Log("Load file: " + destination);
        XmlSerializer deserializer = new XmlSerializer(typeof(GameSaveData));
        try
        {


            using (StreamReader reader = new StreamReader(destination))
            {
                Debug.Log("GAMESAVE: Found File");
                saveData = (GameSaveData)deserializer.Deserialize(reader);
                didLoad = true;
            }
        }
        catch
        {
            didLoad = false;
        }

        absorbLoadedData(inGame);

        if (didLoad)
        {
            saveData.Print();
        }
        else
            Debug.Log("GAMESAVE: Failed Load");
    }

    /// <summary>
    /// Reads only the .sav, with no .bak fallback, and returns whether it was read. saveData is
    /// replaced only when deserialization succeeds.
    /// </summary>
    public bool LoadBinary(bool inGame = true)
    {
        string destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".sav");
        Debug.Log("Load file: " + destination);
        GameSaveData dataToLoad = null;

        if (File.Exists(destination))
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                using (FileStream fsr = new FileStream(destination, FileMode.Open))
                {
                    dataToLoad = bf.Deserialize(fsr) as GameSaveData;
                    fsr.Close();
                }
                didLoad = true;
                Debug.Log("GAMESAVE: Found File Binary");

            }
            catch (Exception e)
            {
                Debug.LogError("ERROR: exeption while loading file: " + e.Message + " " + e.ToString());
                didLoad = false;
            }

            if (didLoad)
            {
                saveData = dataToLoad;
            }
        }else
        {
            Debug.Log("File not found: " + destination);
            didLoad = false;
        }

        // Runs even after a failed read, so a failed load still clears countKeys and boolKeys and
        // sets the default spawn scene.
        absorbLoadedData(inGame);

        if (didLoad)
        {
            saveData.Print();
        }
        else
        {
            Debug.Log("GAMESAVE: Failed Load");
        }
        return didLoad;
    }

    /// <summary>
    /// Overwrites Save_Error.txt with the stage name, the exception and the last good saveData, not
    /// the data that failed. PrintLines throws on a never-loaded, never-saved instance whose lists
    /// are null, which is why callers wrap this call.
    /// </summary>
    private void writeErrorToDisk(string intro, Exception e)
    {
        using (StreamWriter dump_f = new StreamWriter(Path.Combine(Application.persistentDataPath, "Save_Error.txt")))
        {
            dump_f.WriteLine(intro);
            if (e != null)
            {
                dump_f.WriteLine(e.Message);
                dump_f.WriteLine(e.ToString());
            }
            dump_f.WriteLine(saveData.PrintLines());
            dump_f.WriteLine("End of file");
        }
    }

    /// <summary>
    /// Overwrites save_dump.txt with the snapshot that failed the read-back check, so its contents
    /// are not lost.
    /// </summary>
    private void dumpSaveDataToDisk(GameSaveData data)
    {
        using (StreamWriter dump_f = new StreamWriter(Path.Combine(Application.persistentDataPath, "save_dump.txt")))
        {
            dump_f.WriteLine("Error during saving, dumping save data:");
            dump_f.WriteLine(data.spawnScene);
            dump_f.WriteLine("GAMESAVE: bool keys:");
            for (int i = 0; i < data.boolKeys.Count; i++)
            {
                dump_f.WriteLine(" - key[bool]: " + data.boolKeys[i]);
            }
            dump_f.WriteLine("GAMESAVE: int keys:");
            for (int i = 0; i < data.intKeys.Count; i++)
            {
                dump_f.WriteLine(" - key[int]: " + data.intKeys[i].id + " Value: " + data.intKeys[i].value);
            }
            dump_f.WriteLine("GAMESAVE: spawnScene: " + data.spawnScene);
            dump_f.WriteLine("GAMESAVE: spawnDoor: " + data.spawnDoor);
            dump_f.WriteLine("End of file");
        }
    }

    /// <summary>
    /// Builds a new snapshot from the live dictionaries and fields plus the GameTimeTracker,
    /// PlayerEquipment and LightNight singletons. As a side effect it also sets
    /// LevelSpawn.currentSpawnID to the persistent spawn id.
    /// </summary>
    private GameSaveData populateDataStructure()
    {
        GameSaveData dataToSave = new GameSaveData();
        dataToSave.intKeys = new List<IntKey>();
        foreach (var item in countKeys)
        {
            dataToSave.intKeys.Add(new IntKey(item.Key, item.Value));
        }

        dataToSave.boolKeys = new List<string>();
        // Only true flags are written; false entries are dropped, which matches how a missing key
        // reads.
        foreach (var item in boolKeys)
        {
            if (item.Value)
                dataToSave.boolKeys.Add(item.Key);
        }
        dataToSave.spawnScene = spawnScene;
        dataToSave.spawnDoor = spawnId;
        // Side effect: the level's current spawn id is set to the persistent id on every save.
        LevelSpawn.currentSpawnID = spawnId;
        // Without the tracker, gameTime stays 0 in the snapshot.
        if (GameTimeTracker.instance)
        {
            dataToSave.gameTime = GameTimeTracker.instance.GetTime();
        }


        // Stored ids are the fallback; an item held in either hand replaces them below.
        dataToSave.weapon = weaponId;
        dataToSave.arrows = arrowId;
        if (PlayerEquipment.instance)
        {
            InventoryItem it = PlayerEquipment.instance.GetRightHandWeapon();
            if (it != null)
            {
                dataToSave.weapon = it.id;
            }
            InventoryItem it2 = PlayerEquipment.instance.GetLeftHandWeapon();
            if (it2 != null)
            {
                dataToSave.arrows = it2.id;
            }
        }

        // Night state is taken from live lighting, not from saveData.
        dataToSave.night = LightNight.nightTime;
        return dataToSave;
    }

    /// <summary>
    /// Applies saveData to live state. It always clears the dictionaries and sets the default
    /// scene. When didLoad is true, it rebuilds counters and flags, restores spawn and equipment,
    /// and pushes counts into Inventory. It applies night state whenever inGame is true.
    /// </summary>
    private void absorbLoadedData(bool inGame = true)
    {
        Debug.Log("AbsorbLoadedData");

        countKeys.Clear();
        boolKeys.Clear();

        // Set before the didLoad check so that a failed load still leaves a usable scene name.
        spawnScene = "lvl_HallOfDoors";

        if (didLoad)
        {


            // Inventory defaults and PotKey.ResetAll run before the saved counts are applied, so
            // the saved counts are set after the reset.
            if (Inventory.instance)
            {
                Inventory.instance.LoadDefaultValues();
            }

            PotKey.ResetAll();

            if (GameTimeTracker.instance)
                Debug.Log("[" + saveId + "] Load GameTime: " + saveData.gameTime);
            // Each pair goes into countKeys, and also into Inventory when ItemDatabase knows the
            // id; if an id appears twice, the later value wins.
            for (int i = 0; i < saveData.intKeys.Count; i++)
            {

                if (countKeys.ContainsKey(saveData.intKeys[i].id))
                {
                    countKeys[saveData.intKeys[i].id] = saveData.intKeys[i].value;
                }
                else
                {
                    countKeys.Add(saveData.intKeys[i].id, saveData.intKeys[i].value);
                }

                if (ItemDatabase.instance != null)
                {
                    InventoryItem item = ItemDatabase.instance.GetItem(saveData.intKeys[i].id);
                    if (item != null)
                    {
                        if (Inventory.instance)
                        {
                            Inventory.instance.SetItemCount(saveData.intKeys[i].id, saveData.intKeys[i].value);
                        }
                    }
                    else
                    {
                        Debug.Log("Inventory loading int keys: " + saveData.intKeys[i].id + " is not a valid inventory item");
                    }
                }
                else
                {
                    Debug.Log("INVENTORY FAIL: ItemDatabase.instance " + ItemDatabase.instance);
                }

            }
            for (int i = 0; i < saveData.boolKeys.Count; i++)
            {
                // Add throws on a duplicate id. Lists written by populateDataStructure come from a
                // dictionary, so their ids are unique.
                boolKeys.Add(saveData.boolKeys[i], true);
            }

            spawnScene = saveData.spawnScene;
            // An empty saved scene falls back to the default.
            if (spawnScene == "")
            {
                spawnScene = "lvl_HallOfDoors";
            }
            spawnId = saveData.spawnDoor;

            // weaponId is taken from the save as it is. The weapon is equipped only when the
            // database item exists with a stackCount above 0 and PlayerEquipment is present.
            weaponId = saveData.weapon;
            Debug.Log("GSAVE[" + saveId + "] - WeaponId: " + weaponId);
            if (saveData.weapon != "" && (ItemDatabase.instance != null))
            {
                Debug.Log("GAMESAVE LOADWEAPON: Set Weapon from Load");
                InventoryItem w = ItemDatabase.instance.GetItem(saveData.weapon);
                if (w && w.stackCount > 0)
                {
                    Debug.Log("GAMESAVE LOADWEAPON: has weapon");
                    if (PlayerEquipment.instance)
                    {
                        Debug.Log("GAMESAVE LOADWEAPON: set via player");
                        PlayerEquipment.instance.SetRightHandWeapon(saveData.weapon, true);
                    }
                }
            }

            // Unlike weaponId, arrowId changes only when the saved value is non-empty and
            // ItemDatabase exists.
            if (saveData.arrows != "" && (ItemDatabase.instance != null))
            {
                arrowId = saveData.arrows;
                Debug.Log("Set Arrows from Load");
                InventoryItem w = ItemDatabase.instance.GetItem(saveData.arrows);
                if (w && w.stackCount > 0 && PlayerEquipment.instance)
                {
                    PlayerEquipment.instance.SetLeftHandWeapon(saveData.arrows, false, true);
                }
            }
        }

        // Night state is applied whenever inGame is true, including after a failed load, in which
        // case it comes from the previous saveData.
        if (inGame)
        {
            Debug.Log("GS Night (load): " + saveData.night.ToString());
            LightNight.SetNightState(saveData.night);
        }
    }

    /// <summary>
    /// Runs a full deserialization through SaveDataBinder and throws the result away; a missing
    /// file or any exception returns false.
    /// </summary>
    public bool CanReadFile(string fileName)
    {
        bool can_read = false;
        if (File.Exists(fileName))
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                using (FileStream fsr = new FileStream(fileName, FileMode.Open))
                {
                    bf.Deserialize(fsr);
                    fsr.Close();
                }
                can_read = true;
            }
            catch (Exception e)
            {
                Debug.LogError("ERROR: exeption while loading file: " + e.Message + " " + e.ToString());
                can_read = false;
            }
        }else
        {
            Debug.Log("File not found: " + fileName);
        }
        return can_read;
    }

    /// <summary>
    /// Saves in stages: write the snapshot to .bak, read .bak back with CanReadFile, copy it over
    /// .sav, write a numbered backup, then adopt the snapshot as saveData. The .sav is touched only
    /// after the new data has been read back successfully.
    /// </summary>
    public void SaveBinarySafe()
    {
        string destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".sav");
        string backupDest = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".bak");
        string dir = Path.Combine(Application.persistentDataPath, "SAVEDATA");
        if (!(Directory.Exists(dir)))
        {
            Directory.CreateDirectory(dir);
        }
        GameSaveData dataToSave = populateDataStructure();
        
        bool save_success = true;
        Debug.Log("Save file (SAFE): " + destination);
        try
        {
            // The .bak is written first so that an interrupted write leaves the previous .sav
            // intact.
            using (FileStream fsWrite = new FileStream(backupDest, FileMode.OpenOrCreate))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fsWrite, dataToSave);
                fsWrite.Close();
            }
            save_success = true;

        }
        catch (Exception e)
        {
            save_success = false;
            Debug.LogError("ERROR: exeption while saving: " + e.Message + " " + e.ToString());
            try
            {
                writeErrorToDisk("saving",e);
            }
            catch (Exception e2)
            {
                Debug.Log("Couldnt write error to file: " + e2.ToString());
            }
        }

        if (save_success)
        {
            // A file that cannot be deserialized is never copied over the .sav.
            if (CanReadFile(backupDest))
            {
                try
                {
                    // Overwrites the .sav. If the copy fails, it is only logged; the backup and
                    // saveData still move ahead, and the .bak holds the new data for
                    // LoadBinarySafe's fallback.
                    System.IO.File.Copy(backupDest, destination, true);
                }
                catch (Exception e)
                {
                    Debug.Log("Couldnt copy file: " + e.ToString() + " " + e.Message);
                }

                writeIncrementalBackup(dataToSave);

                saveData = dataToSave;
            }else
            {
                // The .sav and saveData are left unchanged; the snapshot is dumped to a text file
                // instead.
                Debug.Log("Safe Data cannot be read after save, FILE CORRUPTION!");
                dumpSaveDataToDisk(dataToSave);
            }

        }
        else
        {
            Debug.Log("Saved File.");
        }

    }

    /// <summary>
    /// Writes one numbered backup and advances the index, wrapping from 20 back to 0. Failures are
    /// logged and written to the error file without being raised.
    /// </summary>
    private void writeIncrementalBackup(GameSaveData dataToSave)
    {
        try
        {
            using (FileStream fsWrite = new FileStream(Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + "_backup" + backupNumber + ".sav"), FileMode.OpenOrCreate))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fsWrite, dataToSave);
                fsWrite.Close();
            }
            backupNumber++;
            if (backupNumber > maxBackupCount)
            {
                backupNumber = 0;
            }

        }
        catch (Exception e)
        {
            Debug.LogError("ERROR: exeption while backing up save via copy: " + e.Message + " " + e.ToString());
            try
            {
                writeErrorToDisk("saving_backup",e);
            }
            catch (Exception e2)
            {
                Debug.Log("Couldnt write error to file during backup: " + e2.ToString());
            }
        }
    }

    /// <summary>
    /// Tries the .sav and, if it cannot be read, the .bak; returns whether either one loaded.
    /// absorbLoadedData runs in both cases, so a failure still resets live state.
    /// </summary>
    public bool LoadBinarySafe(bool inGame = true)
    {
        string destination = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".sav");
        string backupDest = Path.Combine(Application.persistentDataPath, "SAVEDATA/Save_" + saveId + ".bak");
        Debug.Log("Load file (SAFE): " + destination);

        // Reset first, because loadBinaryFile does not touch didLoad.
        didLoad = false;
        if (loadBinaryFile(destination))
        {
            didLoad = true;
        } else
        {
            Debug.Log("Failed to load file, try .bak file");
            if (loadBinaryFile(backupDest))
            {
                didLoad = true;
            }
        }

        absorbLoadedData(inGame);

        Debug.Log("Load Binary (SAFE) Success!");

        if (didLoad)
        {
            saveData.Print();
        }
        else
        {
            Debug.Log("GAMESAVE: Failed Load");
        }
        return didLoad;
    }

    /// <summary>
    /// Deserializes one file through SaveDataBinder and returns whether it succeeded. saveData is
    /// replaced only on success; didLoad is left for the caller to set.
    /// </summary>
    public bool loadBinaryFile(string fileName)
    {

        Debug.Log("Loading file: " + fileName);
        GameSaveData dataToLoad = null;
        bool loadSuccess = false;
        if (File.Exists(fileName))
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SaveDataBinder();
                using (FileStream fsr = new FileStream(fileName, FileMode.Open))
                {
                    dataToLoad = bf.Deserialize(fsr) as GameSaveData;
                    fsr.Close();
                }
                loadSuccess = true;
                Debug.Log("GAMESAVE: Found File Binary");

            }
            catch (Exception e)
            {
                Debug.LogError("ERROR: exeption while loading file: " + e.Message + " " + e.ToString());
                loadSuccess = false;
            }

            if (loadSuccess)
            {
                saveData = dataToLoad;
            }
        }
        else
        {
            Debug.Log("File not found: " + fileName);
            loadSuccess = false;
        }
        return loadSuccess;
    }

}
