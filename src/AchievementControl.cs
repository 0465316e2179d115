/*
 * Records achievements and integer stats in the current save and forwards them to Steam user
 * stats. UnlockAchievement writes the key to GameSave.currentSave, sends it to Steam through
 * doUnlockAchievement, then stores with syncAchievements. CheckAchievementsInSaveFile replays
 * every listed id the save has unlocked. The static unlockedAchievements list, shared by all
 * calls, suppresses repeat Steam calls for ids already sent; an id is added only while Steam is
 * initialized, so a call made before initialization is tried again later.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;


public class AchievementControl
{
    /// <summary>
    /// Only these ids are replayed by CheckAchievementsInSaveFile; an id unlocked through
    /// UnlockAchievement but missing here is not restored from a save.
    /// </summary>
    private static string[] achievementList = new string[]  
    {
        "ach_game",
        "ach_umbrella", 
        "ach_king", 
        "ach_hotpot",
        "ach_fire", 
        "ach_bomb", 
        "ach_hook", 
        "ach_arrow",
        "ach_tune",
        "ach_clever",
        "ach_specialist",
        "ach_spend",
        "ach_shiny",
        "ach_weapons",
        "ach_shrines",
        "ach_jeff",
        "ach_plants",
        "ach_conga",
        "ach_pothead",
        "ach_chore",
        "ach_soup",
        "ach_tsa",
        "ach_crows",
        "ach_owls",
        "ach_truth"
    };


    /// <summary>
    /// Ids already passed to Steam in this process; static, so it lasts across scenes and saves.
    /// </summary>
    private static List<string> unlockedAchievements = new List<string>();

    public static void UnlockAchievement(string id)
    {
        Debug.Log("Achievement Unlock: " + id);

        GameSave saveData = GameSave.currentSave;

        if (saveData != null)
        {
            saveData.SetKeyState(id, true, false);
        }

        doUnlockAchievement(id);
        // Storing right after each unlock sends the change instead of leaving it pending.
        syncAchievements();
    }

    public static void SetStatValue(string id, int value)
    {
        GameSave saveData = GameSave.currentSave;

        if (saveData != null)
        {
            saveData.SetCountKey(id, value);
        }

        // No StoreStats here, so the stat is sent to Steam only at the next store, from a later
        // unlock or CheckAchievementsInSaveFile.
        doSetStat(id, value);
    }

    public static void CheckAchievementsInSaveFile(GameSave saveData)
    {
        if (saveData != null)
        {
            for (int i = 0; i < achievementList.Length; i++)
            {
                if (saveData.IsKeyUnlocked(achievementList[i]))
                {
                    doUnlockAchievement(achievementList[i]);
                }
            }

            // One store after the loop covers every replayed unlock.
            syncAchievements();
        }
    }


    public static void ResetStats()
    {
        if (SteamManager.Initialized)
        {
            // Passing true also clears achievements on Steam; save keys are untouched, so a later
            // CheckAchievementsInSaveFile unlocks them again.
            SteamUserStats.ResetAllStats(true);
        }
    }

    private static void doUnlockAchievement(string id)
    {
        if (!unlockedAchievements.Contains(id))
        {
            // The id is remembered only when Steam is up, so an unlock attempted while Steam is
            // down is retried on the next call with that id.
            if (SteamManager.Initialized)
                unlockedAchievements.Add(id);
            unlockAchievement_Steam(id);
        }
    }

    private static void doSetStat(string id, int value)
    {
        setStatValue_Steam(id, value);
    }

    private static void syncAchievements()
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.StoreStats();
        }
    }

    private static void unlockAchievement_Steam(string id)
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();

            Debug.Log("Steam: " + name);

            SteamUserStats.SetAchievement(id);

        }
        else
        {
            Debug.Log("Achievement Unlock: Steamworks is not initialised");
        }
    }


    private static void setStatValue_Steam(string id, int value)
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();

            Debug.Log("Steam: " + name + " set stat: " + id + " to value:" + value);

            SteamUserStats.SetStat(id, value);

        }
        else
        {
            Debug.Log("Achievement Unlock: Steamworks is not initialised");
        }
    }

    private static void unlockAchievement_Xbox(string id)
    {

    }

    private static void unlockAchievement_Playstation(string id)
    {

    }

    private static void unlockAchievement_Nintendo(string id)
    {

    }
}
