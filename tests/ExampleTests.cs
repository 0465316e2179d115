/*
 * Runs the full start-up from Program.Setup, first with no data, then with a saved config, and
 * checks boot, controls, equipment, the fade and the applied settings.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests : GameTest
{
    [Fact]
    public void StartBootsControlsEquipsAndFades()
    {
        Program.Setup();
        // Two seconds at 60 fps give the fade time to finish.
        Host.Run(2f, 1f / 60f);

        Assert.True(Logged("v" + Application.version));
        Assert.True(File.Exists(Path.Combine(dataPath, "config.xml")));
        Assert.True(Logged("Initialise Controls"));
        Assert.Equal("sword", PlayerEquipment.instance.GetRightHandWeapon().id);
        Assert.Equal("arrow", PlayerEquipment.instance.GetLeftHandWeapon().id);
        Assert.True(Logged("Fade In: 0.5"));
        Assert.False(ScreenFade.instance.IsFading());
    }

    [Fact]
    public void StartAppliesTheSavedConfig()
    {
        Directory.CreateDirectory(dataPath);
        // Music 1 is sent as 0.2; the resolution is included so the file is kept rather than
        // replaced with defaults.
        File.WriteAllText(Path.Combine(dataPath, "config.xml"), "<Config><musicVolume>1</musicVolume><language>fr</language><aa>false</aa>" +
            "<resolution><width>800</width><height>600</height></resolution></Config>");
        Program.Setup();
        Host.Frames(2, 1f / 60f);

        Assert.Equal(0.2f, AkSoundEngine.RTPCValues["SettingsMusicVolume"]);
        Assert.Equal("fr", PixelCrushers.DialogueSystem.DialogueManager.CurrentLanguage);
        Assert.False(PostprocessingControl.instance.GetAAState());
    }
}
