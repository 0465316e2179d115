/*
 * Two tests drive HUD and credits components through the test host, advancing frames and checking
 * the values each component writes to transforms, text colours, scenes and the save. The boss-bar
 * test sets a health percent. It then follows the main bar, the trailing bar behind it, and the
 * bar's screen-relative scale as time passes and the resolution changes. The credits test builds a
 * player, HUD, fader and camera, then calls the credits' show, hide, scroll, fade and
 * respawn-scene steps in order. Last, it checks that the new scene restores the player and that
 * the save records the spawn.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HudCreditsTests : GameTest
{
    const float dt = 0.1f;

    [Fact]
    public void BossBarTrailsAHitThenDrainsAndScalesWithTheScreen()
    {
        GameObject go = new GameObject("BossBar");
        go.transform.localPosition = new Vector3(0, 0, 10);
        UIBossHealthBar hp = go.AddComponent<UIBossHealthBar>();
        (hp.bar, hp.changeBar) = (new GameObject("Bar").transform, new GameObject("Trail").transform);
        (hp.widthScale, hp.heightScale, hp.margin, hp.reductionSpeed, hp.hitPauseTime) = (0.001f, 0.002f, new Vector2(0.05f, 0.1f), 1f, 0.45f);
        // Adding the component leaves its object inactive, so the test has to activate it before
        // any frame updates the bar.
        Assert.False(go.activeSelf);
        go.SetActive(true);
        hp.SetPercent(0.6f);
        Host.Run(0.5f, dt);
        // The expected values follow each bar being its percent less margin.x (0.6 − 0.05 = 0.55,
        // full health 1 − 0.05 = 0.95) and the trail's height being 1 − margin.y. After 0.5 s the
        // trail still shows the health from before the hit.
        Assert.Equal((0.55f, 0.95f, 0.9f), (hp.bar.localScale.x, hp.changeBar.localScale.x, hp.changeBar.localScale.y), new Near());
        // The expected scale matches widthScale and heightScale times a 1920 × 1080 screen,
        // divided by the bar's z of 10: 0.001 × 1920 ÷ 10 = 0.192 and 0.002 × 1080 ÷ 10 = 0.216.
        Assert.Equal((0.192f, 0.216f, 1f), (go.transform.localScale.x, go.transform.localScale.y, go.transform.localScale.z), new Near());
        Host.Run(0.2f, dt);
        // The trail now drains at reductionSpeed, one unit a second, so 0.2 s takes it from 0.95
        // to 0.75.
        Assert.Equal(0.75f, hp.changeBar.localScale.x, 3);
        // a hit while draining does not pause the trail again; a rise lifts it with the bar
        hp.SetPercent(0.3f);
        Host.Frame(dt);
        // One 0.1 s frame lowers the trail from 0.75 to 0.65, with no new pause after this second
        // hit.
        Assert.Equal(0.65f, hp.changeBar.localScale.x, 3);
        Host.Run(1f, dt);
        // A full second would drain a whole unit, but the trail stops at the bar, 0.3 − 0.05 =
        // 0.25.
        Assert.Equal(0.25f, hp.changeBar.localScale.x, 3);
        hp.SetPercent(0.5f);
        Screen.SetResolution(1280, 720, true);
        Host.Frame(dt);
        // At 1280 wide the width scale becomes 0.001 × 1280 ÷ 10 = 0.128. In the same frame the
        // trail rises straight to the new bar value of 0.45.
        Assert.Equal((0.45f, 0.45f, 0.128f), (hp.bar.localScale.x, hp.changeBar.localScale.x, go.transform.localScale.x), new Near());
    }

    class Near : System.Collections.Generic.IEqualityComparer<(float, float, float)>
    {
        /// <summary>
        /// Compares the three floats one by one, each within an absolute tolerance of 0.001.
        /// </summary>
        public bool Equals((float, float, float) a, (float, float, float) b) =>
            Mathf.Abs(a.Item1 - b.Item1) < 1e-3f && Mathf.Abs(a.Item2 - b.Item2) < 1e-3f && Mathf.Abs(a.Item3 - b.Item3) < 1e-3f;
        /// <summary>
        /// A constant hash puts every tuple in one bucket, so Equals alone decides equality.
        /// </summary>
        public int GetHashCode((float, float, float) v) => 0;
    }

    static TMP_Text text(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<TextMeshProUGUI>();
    }

    [Fact]
    public void CreditsFadeTheScreensScrollTheLastAndLoadTheRespawnScene()
    {
        GameSave.CreateNewSave();
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        Camera camera = cam.AddComponent<Camera>();
        new GameObject("Buttons").AddComponent<Buttons>();
        GameObject player = new GameObject("Player");
        Animator anim = player.AddComponent<Animator>();
        Renderer mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
        mesh.transform.SetParent(player.transform);
        PlayerGlobal p = player.AddComponent<PlayerGlobal>();
        GameObject hud = new GameObject("HUD");
        hud.AddComponent<UI_Control>();
        UIMenuPauseController pause = hud.AddComponent<UIMenuPauseController>();
        // Pausing is switched off here; the Escape check near the end expects the respawn scene to
        // have turned it back on.
        pause.SetCanPause(false);
        GameObject fader = new GameObject("Fader");
        fader.AddComponent<Image>();
        ScreenFade fade = fader.AddComponent<ScreenFade>();
        Object.DontDestroyOnLoad(player);
        Object.DontDestroyOnLoad(hud);

        // the timeline plays the screens and pauses itself at the scroll
        GameObject go = new GameObject("Credits");
        PlayableDirector timeline = go.AddComponent<PlayableDirector>();
        CreditsRoll credits = go.AddComponent<CreditsRoll>();
        (credits.scrollSpeed, credits.scrollDelay, credits.fadeTime) = (1f, 0.5f, 1f);
        GameObject thanks = new GameObject("Thanks"), names = new GameObject("Names");
        TMP_Text[] texts = { text("T1", thanks), text("T2", thanks), text("N1", names) };
        RectTransform scroll = names.AddComponent<RectTransform>();
        scroll.sizeDelta = new Vector2(0, 100);
        credits.scrollTextBox = texts[2].gameObject.AddComponent<RectTransform>();
        credits.scrollTextBox.sizeDelta = new Vector2(0, 300);
        credits.screens = new[] { thanks, names };
        // One frame runs the credits start. It is expected to freeze player input, hide the player
        // mesh and HUD, blacken the camera and leave the scroll text transparent.
        Host.Frame(dt);
        Assert.True(p.IsInputPausedCutscene() && !mesh.enabled && !hud.activeSelf);
        Assert.Equal((Color.black, "Idle_Blend", 0f), (camera.backgroundColor, anim.CurrentState, texts[2].color.a));

        credits.ShowText();
        Host.Run(0.5f, dt);
        // Halfway through the one-second fadeTime, the second thanks line is at alpha 0.5.
        Assert.Equal(0.5f, texts[1].color.a, 3);
        credits.HideText();
        // Hiding and showing again moves on to the names screen: after 1.2 s the thanks text is
        // gone and the scroll text is fully shown.
        credits.ShowText();
        Host.Run(1.2f, dt);
        Assert.Equal((0f, 1f), (texts[1].color.a, texts[2].color.a));
        // Waits out scrollDelay before measuring one scroll step.
        Host.Run(0.5f, dt);
        float y = scroll.anchoredPosition.y;
        Host.Frame(dt);
        Assert.Equal(9f, scroll.anchoredPosition.y - y, 3);     // 1 * 60 per second at 720 lines, on 1080
        y = scroll.anchoredPosition.y;
        Input.SetKey(KeyCode.E, true);
        Host.Frame(dt);
        // Holding E makes the step five times longer, 45 against 9.
        Assert.Equal(45f, scroll.anchoredPosition.y - y, 3);
        Assert.Equal(PlayState.Paused, timeline.state);
        Host.Run(0.8f, dt);
        Assert.Equal(PlayState.Playing, timeline.state);
        // The range starts just past 400, which is the 300-high text box plus the 100-high names
        // frame. It allows one fast step of 45 beyond that, the point by which the timeline is
        // expected to play again.
        Assert.InRange(scroll.anchoredPosition.y, 400.01f, 445f);
        Input.SetKey(KeyCode.E, false);

        credits.PlaySound("Credits_End");
        credits.FadeOut(2f);
        Assert.True(fade.IsFadingOut());
        credits.LoadRespawnScene();
        Host.Frame(dt);
        Assert.Equal("lvlConnect_Fortress_Mountaintops", SceneManager.GetActiveScene().name);
        // A destroyed Unity object compares equal to false, so this checks that the credits object
        // went away with the old scene.
        Assert.False(go);
        // The new scene's spawn, scene manager and input object are built after the load; the
        // spawn id must match the one the save is expected to hold.
        GameObject spawn = new GameObject("Spawn");
        spawn.transform.position = new Vector3(5, 0, 5);
        spawn.AddComponent<LevelSpawn>().spawnId = "credit_spawn";
        new GameObject("Scene").AddComponent<GameSceneManager>();
        new GameObject("Buttons").AddComponent<Buttons>();
        // Three frames are expected to place the player on the spawn, start the fade-in and
        // restore the HUD, mesh and input hidden during the credits.
        Host.Frames(3, dt);
        Assert.Equal(spawn.transform.position, player.transform.position);
        Assert.True(Logged("Fade In: 4") && fade.IsFadingIn());
        Assert.True(hud.activeSelf && mesh.enabled && !p.IsInputPausedCutscene());
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.eventName == "Credits_End");
        Input.SetKey(KeyCode.Escape, true);
        Host.Frame(dt);
        // Escape now stops time, so pausing was enabled again.
        Assert.Equal(0f, Time.timeScale);
        // Reloads the save by id, so the checks below read what was stored rather than the
        // in-memory copy.
        GameSave save = new GameSave(GameSave.currentSave.saveId);
        save.Load(false);
        Assert.True(save.IsKeyUnlocked("ach_game"));
        Assert.Equal(("lvlConnect_Fortress_Mountaintops", "credit_spawn"), (save.GetSpawnScene(), save.GetSpawnID()));
    }
}
