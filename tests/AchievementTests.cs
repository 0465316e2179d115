/*
 * Checks that achievement unlocks and stat values reach both the current GameSave and the Steam
 * user stats, that ResetStats clears Steam's copy, and that achievements stored in a save file are
 * sent only once Steamworks is up and only once per run.
 */
using Steamworks;
using UnityEngine;
using Xunit;

// AchievementControl remembers the achievements sent this run, so each test uses its own ids.
public class AchievementTests : GameTest
{
    /// <summary>
    /// True only when the lookup succeeds and reports the achievement unlocked; a failed lookup
    /// counts as locked.
    /// </summary>
    static bool steamHas(string id) => SteamUserStats.GetAchievement(id, out bool got) && got;

    [Fact]
    public void UnlockAndStatGoToSaveAndSteamUntilReset()
    {
        new GameObject("Steam").AddComponent<SteamManager>();
        AchievementControl.ResetStats();
        GameSave save = GameSave.currentSave = new GameSave("a");

        AchievementControl.UnlockAchievement("ach_fire");
        AchievementControl.SetStatValue("stat_pots", 5);

        Assert.True(save.IsKeyUnlocked("ach_fire") && steamHas("ach_fire"));
        Assert.Equal(5, save.GetCountKey("stat_pots"));
        Assert.True(SteamUserStats.GetStat("stat_pots", out int pots) && pots == 5);
        Assert.True(Logged("Steam: Player set stat: stat_pots to value:5"));
        AchievementControl.ResetStats();
        Assert.False(steamHas("ach_fire"));
    }

    [Fact]
    public void SaveFileAchievementsAreSentOncePerRunAndNeedSteam()
    {
        GameSave.currentSave = null;
        // No SteamManager exists yet in this test, so the unlock is refused and logged.
        AchievementControl.UnlockAchievement("ach_king");
        Assert.True(Logged("Steamworks is not initialised"));

        new GameObject("Steam").AddComponent<SteamManager>();
        AchievementControl.ResetStats();
        GameSave save = new GameSave("b");
        foreach (string id in new[] { "ach_bomb", "ach_hook", "ach_king", "not_an_achievement" })
            save.SetKeyState(id, true);
        AchievementControl.CheckAchievementsInSaveFile(save);
        // A null save must be harmless; ach_king, refused above, now goes through, while the
        // unknown id does not.
        AchievementControl.CheckAchievementsInSaveFile(null);

        Assert.True(steamHas("ach_bomb") && steamHas("ach_hook") && steamHas("ach_king"));
        Assert.False(steamHas("not_an_achievement") || steamHas("ach_tsa"));
        Assert.False(SteamUserStats.HasUnstoredChanges);
        AchievementControl.ResetStats();
        // ach_bomb was already sent this run, so after the reset it is not sent again.
        AchievementControl.UnlockAchievement("ach_bomb");
        Assert.False(steamHas("ach_bomb"));
    }
}
