using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests : GameTest
{
    [Fact]
    public void StartBootsControlsEquipsAndFades()
    {
        Program.Setup();
        Host.Run(2f, 1f / 60f);

        Assert.True(Logged("v" + Application.version));
        Assert.True(File.Exists(Path.Combine(dataPath, "config.xml")));
        Assert.True(Logged("Initialise Controls"));
        Assert.Equal("sword", PlayerEquipment.instance.GetRightHandWeapon().id);
        Assert.Equal("arrow", PlayerEquipment.instance.GetLeftHandWeapon().id);
        Assert.True(Logged("Fade In: 0.5"));
        Assert.False(ScreenFade.instance.IsFading());
    }
}
