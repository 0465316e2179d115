/*
 * Tests the config round trip: a missing or unreadable file gives defaults, and values written by
 * the setters and Save come back through Load. Each test builds a camera with post effects first,
 * because the defaults and ApplyConfig act on it. The base class resets the config and its loaded
 * flag before every test. Several tests end with ApplyConfig and then check the camera, sound,
 * input, language and screen state it sets.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ConfigTests : GameTest
{
    /// <summary>
    /// The file Load reads and Save writes; tests read it back to see exactly what was written.
    /// </summary>
    string configFile => Path.Combine(Application.persistentDataPath, "config.xml");

    // The camera's post effects as a scene sets them up: AA and DoF off, AO on.
    static PostprocessingControl camera()
    {
        GameObject cam = new GameObject("Main Camera");
        PostprocessingControl post = cam.AddComponent<PostprocessingControl>();
        // With aa off and ao on, the default file is expected to hold aa false and ao true,
        // matching these flags.
        post.aa = post.dof = false;
        // Later checks only read enabled on these three components, so any Behaviour works in each
        // slot.
        post.antiAliasing = cam.AddComponent<Camera>();
        post.ambientOcclusion = cam.AddComponent<HBAO>();
        post.depthOfField = cam.AddComponent<Light>();
        // The material carries the _Chromatic float that is checked later.
        post.postMaterial = new Material(Shader.Find("Standard"));
        return post;
    }

    [Fact]
    public void BootLogsVersionAndWritesDefaultConfig()
    {
        camera();
        // The camera exists before boot, so the default config written at boot can take its
        // post-effect flags.
        new GameObject("Boot").AddComponent<BootupMark>();

        Assert.True(Logged("v" + Application.version));
        Assert.True(Logged("CONFIG: File Not found"));
        string xml = File.ReadAllText(configFile);
        Assert.Contains("<aa>false</aa>", xml);
        Assert.Contains("<ao>true</ao>", xml);
        Assert.Contains("<width>1920</width>", xml);
        // Default values: music 5, shake 3, reflections on.
        Assert.Equal(5, GameConfig.GetInt("music"));
        Assert.Equal(3, GameConfig.GetInt("shake"));
        Assert.True(GameConfig.GetBool("reflections"));
    }

    [Fact]
    public void ConfigIsReadBeforeTheCameraStarts()
    {
        // There is no explicit Load here; the first GetBool is expected to load the config on its
        // own and write the default file.
        Assert.True(GameConfig.GetBool("blood"));
        Assert.True(File.Exists(configFile));
    }

    /// <summary>
    /// Unparsable text and a file without a resolution both fall back to defaults; only the full
    /// file keeps its values.
    /// </summary>
    [Theory]
    [InlineData("garbage", true)]
    [InlineData("<Config><musicVolume>2</musicVolume></Config>", true)]
    [InlineData("<Config><musicVolume>2</musicVolume><resolution><width>800</width><height>600</height></resolution><uinput>true</uinput></Config>", false)]
    public void LoadTakesDefaultsForUnreadableFileOrNoResolution(string content, bool defaults)
    {
        camera();
        File.WriteAllText(configFile, content);
        // Set to true first: defaults leave it true, while the full file's uinput true turns it
        // false.
        InControl.InControlManager.useXInputExternal = true;
        GameConfig.Load();

        Assert.Equal(defaults ? 5 : 2, GameConfig.GetInt("music"));
        Assert.Equal(defaults ? (1920, 1080) : (800, 600), (GameConfig.GetScreenWidth(), GameConfig.GetScreenHeight()));
        Assert.Equal(defaults, InControl.InControlManager.useXInputExternal);
        // On defaults the file is rewritten with width 1920; otherwise the 800 wide file is left
        // as written.
        Assert.Equal(defaults, File.ReadAllText(configFile).Contains("<width>1920</width>"));
    }

    [Fact]
    public void SettersSaveAndApplyConfigSetsEveryOption()
    {
        PostprocessingControl post = camera();
        GameObject plane = new GameObject("Water");
        PlanarRealtimeReflection reflection = plane.AddComponent<PlanarRealtimeReflection>();
        reflection.reflectionCamera = new GameObject("ReflectionCam").AddComponent<Camera>();
        Buttons buttons = new GameObject("Buttons").AddComponent<Buttons>();
        // One frame lets the added components start before the config is loaded.
        Host.Frame(1f / 60f);
        GameConfig.Load();
        // Stick swapping comes from this PlayerPrefs key, not from the config, as the later toggle
        // to 0 shows.
        PlayerPrefs.SetInt("SwapSticks", 1);

        GameConfig.SetInt("music", 2);
        GameConfig.SetInt("sfx", 4);
        GameConfig.SetInt("shake", 4);
        foreach (string id in new[] { "aa", "ao", "dof", "reflections", "vsync", "chromatic", "fullscreen" })
            GameConfig.SetBool(id, id == "aa" || id == "dof");
        GameConfig.SetResolution(new Resolution { width = 1280, height = 720, refreshRate = 50 });
        GameConfig.SetLanguage("fr");
        GameConfig.Save();
        // Replacing the in-memory config before Load proves the values come from the saved file.
        GameConfig.gameConfig = new GameConfig.Config();
        GameConfig.Load();
        GameConfig.ApplyConfig();

        // The fullscreen flag false is expected to turn off fullscreen, and refresh rate 50 is
        // kept.
        Assert.Equal((1280, 720, 50, false), (Screen.width, Screen.height, GameConfig.GetScreenRefreshRate(), Screen.fullScreen));
        Assert.True(post.antiAliasing.enabled && post.depthOfField.enabled);
        Assert.False(post.ambientOcclusion.enabled);
        Assert.Equal(0f, post.postMaterial.GetFloat("_Chromatic"));
        Assert.False(reflection.enabled || reflection.reflectionCamera.enabled);
        // Shake 4 is logged as 0.8, that is 4 / 5.
        Assert.True(Logged("Set master shake: 0.8"));
        // Volumes are stored from 0 to 5 and sent as fractions: music 2 gives 0.4, sfx 4 gives
        // 0.8.
        Assert.Equal(0.4f, AkSoundEngine.RTPCValues["SettingsMusicVolume"]);
        Assert.Equal(0.8f, AkSoundEngine.RTPCValues["SettingsSfxVolume"]);
        Assert.True(buttons.IsSticksSwapped());
        Assert.Equal("fr", PixelCrushers.DialogueSystem.DialogueManager.CurrentLanguage);
        Assert.Equal(0, QualitySettings.vSyncCount);

        GameConfig.SetBool("chromatic", true);
        GameConfig.SetInt("music", 5);
        GameConfig.SetInt("sfx", 1);
        // ApplyWwiseSounds alone pushes the new volumes: music 5 gives 1, sfx 1 gives 0.2.
        GameConfig.ApplyWwiseSounds();
        // With chromatic on, the value set here reaches the material and is still there after
        // ApplyConfig.
        post.SetChromaticValue(0.03f);
        Assert.Equal((1f, 0.2f), (AkSoundEngine.RTPCValues["SettingsMusicVolume"], AkSoundEngine.RTPCValues["SettingsSfxVolume"]));
        PlayerPrefs.SetInt("SwapSticks", 0);
        GameConfig.ApplyConfig();
        Assert.False(buttons.IsSticksSwapped());
        Assert.Equal(0.03f, post.postMaterial.GetFloat("_Chromatic"));
    }

    [Fact]
    public void FlagsRoundTripAndDefaultToOnWithoutConfig()
    {
        camera();
        GameConfig.Load();
        // All thirteen flag ids, each set and read back first as true, then as false.
        string[] ids = { "aa", "ao", "dof", "grain", "fullscreen", "reflections", "vsync", "xinput", "flashing", "blood", "rumble", "flashingfx", "chromatic" };
        foreach (bool value in new[] { true, false })
            foreach (string id in ids)
            {
                GameConfig.SetBool(id, value);
                Assert.Equal(value, GameConfig.GetBool(id));
            }
        // After the last pass set every flag false, xinput included, uinput is expected true.
        Assert.True(GameConfig.gameConfig.uinput);
        Assert.False(GameConfig.GetBool("unknown"));
        Assert.Equal(0, GameConfig.GetInt("unknown"));
        // With the flags false, each helper is expected to return false.
        Assert.False(GameConfig.ShowBlood() || GameConfig.CanFlashEnemies() || GameConfig.CanFlashFullscreen() || GameConfig.CanRumble() || GameConfig.GetChromatic());

        // With no config, every helper is expected to report on.
        GameConfig.gameConfig = null;
        Assert.True(GameConfig.ShowBlood() && GameConfig.CanFlashEnemies() && GameConfig.CanFlashFullscreen() && GameConfig.CanRumble() && GameConfig.GetChromatic());
        // A Config is put back so nothing later in the run reads null.
        GameConfig.gameConfig = new GameConfig.Config();
    }
}
