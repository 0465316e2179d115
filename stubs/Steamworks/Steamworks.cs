// Stand-in for the Steamworks API wrapper (namespace Steamworks, plus its global SteamManager component):
// achievements and stats are kept in memory; the persona name comes from the PERSONA_NAME environment variable.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        // True after a SetAchievement/SetStat/ResetAllStats until StoreStats sends it off.
        public static bool HasUnstoredChanges { get; private set; }

        public static bool SetAchievement(string pchName)
        {
            achievements[pchName] = true;
            HasUnstoredChanges = true;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            HasUnstoredChanges = true;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool StoreStats()
        {
            HasUnstoredChanges = false;
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            stats.Clear();
            if (bAchievementsToo)
                achievements.Clear();
            HasUnstoredChanges = true;
            return true;
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            string name = Environment.GetEnvironmentVariable("PERSONA_NAME");
            return string.IsNullOrEmpty(name) ? "Player" : name;
        }
    }
}

// The scene component that starts the API: Initialized is true from its Awake until it is destroyed.
public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }

    void Awake()
    {
        Initialized = true;
    }

    void OnDestroy()
    {
        Initialized = false;
    }
}
