/*
 * Tests the debug tools by driving simulated key, button, mouse and pad input one frame at a time.
 * They cover the on-screen log, the lock indicators that show the player's pause states, the fps
 * label, the console's button grid and light tools, and photo mode. Each step sets input, runs a
 * frame and checks the result, so the order of presses and frames matters.
 */
using System.IO;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugToolTests : GameTest
{
    /// <summary>
    /// A 0.02 s step is 50 frames per second, which is what the fps label is expected to show.
    /// </summary>
    const float dt = 0.02f;

    /// <summary>
    /// Press and release on separate frames, so the key-down and the key-up are each seen once.
    /// </summary>
    static void key(KeyCode k)
    {
        Input.SetKey(k, true);
        Host.Frame(dt);
        Input.SetKey(k, false);
        Host.Frame(dt);
    }

    [Fact]
    public void DebugTextKeepsTheLastEightLinesAndKTogglesTheObject()
    {
        DebugText text = new GameObject("Debug").AddComponent<DebugText>();
        Text label = text.gameObject.AddComponent<Text>();
        GameObject obj = new GameObject("Obj");
        new GameObject("Script").AddComponent<DebugScript>().obj = obj;
        DebugText.Print("lost");
        Host.Frame(dt);
        // Of the eleven prints, only the last eight are expected to remain, each ending in a
        // newline.
        for (int i = 0; i < 10; i++)
            DebugText.Print("l" + i);
        // K is held for two frames but the object toggles only once, on the press.
        Input.SetKey(KeyCode.K, true);
        Host.Frames(2, dt);
        Input.SetKey(KeyCode.K, false);
        Host.Frame(dt);
        Assert.Equal("l2\nl3\nl4\nl5\nl6\nl7\nl8\nl9\n", label.text);
        Assert.False(obj.activeSelf);
        key(KeyCode.K);
        Assert.True(obj.activeSelf);
    }

    [Fact]
    public void LocksShowThePlayersThreePauseStatesAndFpsIsLabelled()
    {
        PlayerGlobal p = new GameObject("Player").AddComponent<PlayerGlobal>();
        DebugLocks locks = new GameObject("Locks").AddComponent<DebugLocks>();
        locks.locks = new[] { new GameObject("0"), new GameObject("1"), new GameObject("2") };
        new GameObject("Fps").AddComponent<FPSDisplay>();
        // Input plus cutscene pause lights locks 0 and 2 and leaves lock 1 dark.
        p.PauseInput();
        p.PauseInput_Cutscene();
        Host.Frame(dt);
        Assert.True(locks.locks[0].activeSelf && locks.locks[2].activeSelf);
        Assert.False(locks.locks[1].activeSelf);
        // Unpausing clears both, and a talk pause lights lock 1 alone.
        p.UnPauseInput();
        p.PauseInput_Talk();
        Host.Frame(dt);
        Assert.True(locks.locks[1].activeSelf);
        Assert.False(locks.locks[0].activeSelf || locks.locks[2].activeSelf);
        // Two seconds at 0.02 s steps give the label "20.0 ms (50 fps)".
        Host.Run(2, dt);
        Assert.Equal("20.0 ms (50 fps)", GUI.LastLabelText);
    }

    [Fact]
    public void ConsoleMovesThroughColumnsInvokesButtonsAndStepsTheLightsShadows()
    {
        PromptTests.Pads();
        UI_Canvas ui = new GameObject("UI").AddComponent<UI_Canvas>();
        ConsoleController c = new GameObject("Console").AddComponent<ConsoleController>();
        c.selector = new GameObject("Selector");
        c.lightText = c.gameObject.AddComponent<Text>();
        Button b(float x, float y)
        {
            Button button = new GameObject("B").AddComponent<Button>();
            button.transform.position = new Vector3(x, y, 0);
            return button;
        }
        // Columns one to six share one button at the origin; column seven has two, at x 6.
        c.column1 = c.column2 = c.column3 = c.column4 = c.column5 = c.column6 = new[] { b(0, 0) };
        c.column7 = new[] { b(6, 0), b(6, 1) };
        c.column7[1].onClick.AddListener(ui.ToggleShowUIDebug);
        Light sun = new GameObject("Sun").AddComponent<Light>();
        sun.type = LightType.Directional;
        Host.Frame(dt);

        // A from column one is expected to wrap to column seven, and W then selects its second
        // button at (6, 1).
        key(KeyCode.A);
        key(KeyCode.W);
        Assert.Equal(new Vector3(6, 1, 0), c.selector.transform.position);
        // Space clicks the selected button, which hides the debug UI and moves the canvas to the
        // Ignore Raycast layer.
        key(KeyCode.Space);
        Assert.True(UI_Canvas.IsUIHiddenDebug());
        Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), ui.gameObject.layer);
        // After debug is toggled back and the normal UI toggled, the layer is still expected to be
        // Ignore Raycast.
        ui.ToggleShowUIDebug();
        ui.ToggleShowUI();
        Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), ui.gameObject.layer);
        // D from column seven wraps back to the single button at the origin.
        key(KeyCode.D);
        Assert.Equal(new Vector3(0, 0, 0), c.selector.transform.position);

        // The enabled directional light is found and its name shown.
        c.DoGetLightSource();
        Assert.Equal("Light: Sun", c.lightText.text);
        InputDevice pad = new InputDevice("Pad", InputDeviceStyle.XboxOne);
        InputManager.AttachDevice(pad);
        // Pad D-pad up is expected to change the label to the light's name and three values.
        pad.SetControl(InputControlType.DPadUp, 1);
        Host.Frame(dt);
        Assert.Equal("Sun 0.05 0.5 0.2", c.lightText.text);
        // Once cleared, a disabled light is no longer found.
        c.ClearLight();
        sun.enabled = false;
        c.DoGetLightSource();
        Assert.Equal("Get Light: NULL", c.lightText.text);
    }

    [Fact]
    public void ConsoleButtonTogglesPhotoModeWithMouseTurnPanZoomAndScreenshots()
    {
        Transform rig = new GameObject("Rig").transform;
        rig.gameObject.AddComponent<CameraMovementControl>();
        GameObject cam = new GameObject("Cam");
        cam.transform.SetParent(rig);
        Camera camera = cam.AddComponent<Camera>();
        Cinemachine.CinemachineBrain brain = cam.AddComponent<Cinemachine.CinemachineBrain>();
        GameObject hud = new GameObject("Hud");
        hud.AddComponent<UI_Control>();
        new GameObject("Shots").AddComponent<Screenshotter>().mainCam = rig;
        Host.Frame(dt);

        // The Console button enters photo mode: time stops, and the brain, the camera control and
        // the HUD are turned off.
        Input.SetButton("Console", true);
        Host.Frame(dt);
        Input.SetButton("Console", false);
        Host.Frame(dt);
        Assert.True(Time.timeScale == 0 && !brain.enabled && !CameraMovementControl.instance.enabled && !hud.activeSelf);
        // Right mouse turns the rig: a 100-pixel horizontal move gives 10 degrees of yaw.
        Input.SetMouseButton(1, true);
        Input.mousePosition = new Vector3(100, 0, 0);
        Host.Frame(dt);
        Assert.Equal(10f, rig.eulerAngles.y, 3);
        Input.SetMouseButton(1, false);
        Host.Frame(dt);
        // Left mouse pans: 50 pixels up moves the rig to y -5, and a scroll of 2 lowers the field
        // of view from 60 to 58.
        Input.SetMouseButton(0, true);
        Input.mousePosition = new Vector3(100, 50, 0);
        Input.mouseScrollDelta = new Vector2(0, 2);
        Host.Frame(dt);
        Assert.Equal(-5f, rig.position.y, 3);
        Assert.Equal(58f, camera.fieldOfView);
        // Key 9 is expected to write one screenshot file into the data folder.
        key(KeyCode.Alpha9);
        Assert.Single(Directory.GetFiles(dataPath, "ScreenShot_*.png"));

        // A second press leaves photo mode, restores everything and resets the yaw to 0.
        Input.SetButton("Console", true);
        Host.Frame(dt);
        Assert.True(Time.timeScale == 1 && brain.enabled && CameraMovementControl.instance.enabled && hud.activeSelf);
        Assert.Equal(0f, rig.eulerAngles.y, 3);
    }
}
