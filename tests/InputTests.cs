/*
 * Tests for the Buttons input layer. Each one builds a scene with the InControl manager, a tagged
 * main camera and a Buttons object, sets keys, mouse, pads or sticks, runs frames, and then reads
 * Buttons' queries. They cover taps against holds (including while time is stopped), movement axes
 * turned by camera yaw, mouse direction, and which attached pad stays active and rumbles. They
 * also cover paused input and rebinding, with its refusals, swaps, saving and reset.
 */
using InControl;
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
    const float dt = 0.02f;

    // The input objects of a scene: the plug-in's manager, Buttons and the main camera; one frame runs Start.
    static Buttons scene(float camYaw = 0)
    {
        // Input pause is static state, so it is cleared before the scene is built.
        Buttons.PauseInput(false);
        new GameObject("InControl").AddComponent<InControlManager>();
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 10, -10);
        // The yaw given here turns the local axes checked in
        // AxesFollowKeysAndSticksTurnedByCameraYaw.
        cam.transform.rotation = Quaternion.Euler(45, camYaw, 0);
        Buttons b = new GameObject("Buttons").AddComponent<Buttons>();
        Host.Frame(dt);
        return b;
    }

    /// <summary>
    /// Sets a key and runs one frame so Buttons reads it; the key stays down until it is set again.
    /// </summary>
    static void key(KeyCode k, bool down)
    {
        Input.SetKey(k, down);
        Host.Frame(dt);
    }

    [Fact]
    public void KeysTapThenHoldEachStepAlsoWhileTimeIsStopped()
    {
        scene();
        Assert.True(Logged("Initialise Controls"));
        key(KeyCode.V, true);
        // On the first frame a key is down, it counts as both tapped and held.
        Assert.True(Buttons.Tapped("Attack") && Buttons.TappedExcludeMouse("Attack") && Buttons.Held("Attack"));
        Assert.True(Buttons.HeldAnyKey());
        Host.Frame(dt);
        // A tap lasts only the frame the key went down, while the hold goes on.
        Assert.False(Buttons.Tapped("Attack"));
        Assert.True(Buttons.Held("Attack"));
        key(KeyCode.V, false);
        Assert.False(Buttons.Held("Attack") || Buttons.HeldAnyKey());

        Input.SetMouseButton(0, true);
        // With timeScale at 0, a frame still records the mouse tap. MouseSlash comes from the
        // mouse, so TappedExcludeMouse ignores it.
        Time.timeScale = 0;
        Host.Frame(dt);
        Assert.True(Buttons.Tapped("MouseSlash"));
        Assert.False(Buttons.TappedExcludeMouse("MouseSlash"));
        Assert.Equal(InputDeviceClass.Mouse, Buttons.GetDeviceClass());
    }

    [Fact]
    public void AxesFollowKeysAndSticksTurnedByCameraYaw()
    {
        scene(90);
        InputDevice pad = new InputDevice("Pad", InputDeviceStyle.XboxOne);
        InputManager.AttachDevice(pad);
        pad.LeftStick.Set(0, 0.5f);
        pad.RightStick.Set(-1, 0);
        key(KeyCode.D, true);
        // The D key gives x = 1 and the left stick gives y = 0.5, and Axis returns both in one
        // vector.
        Assert.Equal(new Vector2(1, 0.5f), Buttons.Axis());
        Assert.Equal(new Vector2(-1, 0), Buttons.Axis(true));
        // Axis3 puts the 2D y on world z, with y = 0.
        Assert.Equal(new Vector3(1, 0, 0.5f), Buttons.Axis3());
        // LocalAxis3 turns (1, 0, 0.5) by the camera's 90° yaw to (0.5, 0, −1) and normalises it.
        // That equals (1, 0, −2) normalised, so z ≈ −0.894.
        Vector3 local = Buttons.LocalAxis3();
        Assert.Equal(1f, local.magnitude, 4);
        Assert.Equal(new Vector3(1, 0, -2).normalized.z, local.z, 4);
        // The right stick (−1, 0), turned the same way, becomes (0, 0, 1).
        Assert.Equal(0f, Buttons.LocalRightAxis3().x, 4);
        Assert.Equal(1f, Buttons.LocalRightAxis3().z, 4);

        Buttons.OverrideAxis(new Vector2(0, -1));
        // An override is used by one read only; the next Axis call returns the live input again.
        Assert.Equal(new Vector2(0, -1), Buttons.Axis());
        Assert.Equal(new Vector2(1, 0.5f), Buttons.Axis());

        Buttons.instance.SwapSticks(true);
        Host.Frame(dt);
        // With sticks swapped, the movement axis takes the right stick (−1, 0) and the D key still
        // adds 1 in x, giving (0, 0). The aiming axis now reads the left stick.
        Assert.Equal(new Vector2(-1, 0), Buttons.Axis() - new Vector2(1, 0));
        Assert.Equal(new Vector2(0, 0.5f), Buttons.Axis(true));
        // Swapping writes the bindings to PlayerPrefs.
        Assert.True(PlayerPrefs.HasKey("Bindings"));
    }

    [Fact]
    public void MouseAxisFromTheCursorOrTheCameraProjection()
    {
        scene();
        Camera cam = PlayerGlobal.GetCamera();
        Vector3 p = new Vector3(3, 0, 0);
        Input.mousePosition = cam.WorldToScreenPoint(p) + new Vector3(0, 50, 0);
        // The cursor is 50 pixels above the point's screen position, which at yaw 0 comes out as
        // world forward.
        Assert.Equal(new Vector3(0, 0, 1), Buttons.GetMouseAxisFromPoint(p));

        new GameObject("Cursor").AddComponent<MouseCursor>();
        // With a MouseCursor present, the expected axis points from the screen centre toward the
        // cursor, 80 pixels to its left.
        Input.mousePosition = new Vector3(Screen.width * 0.5f - 80, Screen.height * 0.5f, 0);
        Assert.Equal(new Vector3(-1, 0, 0), Buttons.GetMouseAxisFromPoint(p));
    }

    [Fact]
    public void UnusedPadsGoPassiveAndTheLastUsedOneRumbles()
    {
        scene();
        InputDevice xbox = new InputDevice("Xbox", InputDeviceStyle.XboxOne);
        InputDevice ps = new InputDevice("PS", InputDeviceStyle.PlayStation4);
        InputManager.AttachDevice(xbox);
        InputManager.AttachDevice(ps);
        // Each attach is logged with the device name.
        Assert.True(Logged("GAMEPAD: Attached: PS"));
        Host.Frame(dt);
        // After a frame both pads are passive, and neither counts as last used until one gives
        // input.
        Assert.True(xbox.Passive && ps.Passive);
        Assert.Null(Buttons.GetLastUsedDevice());

        ps.SetControl(InputControlType.Action1, 1);
        Host.Frame(dt);
        Assert.Same(ps, Buttons.GetLastUsedDevice());
        Assert.False(ps.Passive);
        // Action1 on a pad is read as Dodge.
        Assert.True(Buttons.Tapped("Dodge"));
        Assert.Equal(InputDeviceStyle.PlayStation4, Buttons.GetDeviceType());
        // Rumble goes only to the last used pad.
        Buttons.instance.Rumble(0.7f);
        Assert.Equal(0.7f, ps.LeftMotor);
        Assert.Equal(0f, xbox.LeftMotor);
        // A negative strength leaves the motor at 0.
        Buttons.instance.Rumble(-1);
        Assert.Equal(0f, ps.RightMotor);

        InputManager.DetachDevice(xbox);
        InputManager.DetachDevice(ps);
        InputDevice a = new InputDevice("HID 1"), b = new InputDevice("HID 2");
        InputManager.AttachDevice(a);
        InputManager.AttachDevice(b);
        // Devices attached with no frame in between are not yet passive, and the last one attached
        // is reported as last used.
        Assert.False(a.Passive || b.Passive);
        Assert.Same(b, Buttons.GetLastUsedDevice());
        InputManager.AttachDevice(xbox);
        Host.Frame(dt);
        // The next frame makes all three passive, since none of them has given input.
        Assert.True(a.Passive && b.Passive && xbox.Passive);
    }

    [Fact]
    public void PausedInputLeavesTheButtonsUntouched()
    {
        scene();
        // Paused input ignores the press, so Action is not held.
        Buttons.PauseInput(true);
        key(KeyCode.E, true);
        Assert.False(Buttons.Held("Action"));
        Buttons.PauseInput(false);
        Host.Frame(dt);
        // The key is still down when input resumes, and the first frame that reads it counts it as
        // a new tap.
        Assert.True(Buttons.Tapped("Action"));
    }

    static void rebind(string id, KeyCode press)
    {
        // Starts listening for a new key for the action's current keyboard binding, then presses
        // and releases one key so the listener receives it.
        Buttons.instance.ListenForRebind(id, Buttons.GetKey(id, BindingSourceType.KeyBindingSource), BindingSourceType.KeyBindingSource);
        key(press, true);
        key(press, false);
    }

    [Fact]
    public void RebindingRefusesCoreKeysSwapsMenuKeysAndIsKeptAcrossRuns()
    {
        scene();
        Assert.Equal("V", Buttons.instance.GetBindingName("Attack"));
        Assert.Equal("nothing", Buttons.instance.GetBindingName("nothing"));
        Assert.Equal("A", Buttons.GetKey("Left", BindingSourceType.None).Name);

        rebind("Attack", KeyCode.F);
        Assert.True(Logged("Binding added... Keyboard: F action: Attack"));
        // WasListeningForBind stays true after the bind, and turns false only once F has been
        // pressed and released again.
        Assert.False(Buttons.IsListeningForBind());
        Assert.True(Buttons.WasListeningForBind());
        key(KeyCode.F, true);
        Assert.True(Buttons.Tapped("Attack"));
        key(KeyCode.F, false);
        Assert.False(Buttons.WasListeningForBind());

        // Three binds are refused: a core key, Escape, which cancels listening, and C for Dodge,
        // which the duplicate check rejects; Attack stays on F.
        rebind("Attack", KeyCode.UpArrow);
        Assert.True(Logged("Cannot bind core button"));
        rebind("Attack", KeyCode.Escape);
        Assert.True(Logged("Esc..."));
        rebind("Dodge", KeyCode.C);
        Assert.True(Logged("Binding rejected... DuplicateBindingOnAction"));
        Assert.Equal("F", Buttons.GetKey("Attack", BindingSourceType.KeyBindingSource).Name);

        // MenuOk takes Q and MenuBack ends up on Space, MenuOk's default key.
        rebind("MenuOk", KeyCode.Q);
        Assert.Equal("Q", Buttons.GetKey("MenuOk", BindingSourceType.None).Name);
        Assert.Equal("Space", Buttons.GetKey("MenuBack", BindingSourceType.KeyBindingSource).Name);
        // C still triggers MenuOk, the pad keys A and B are unchanged, and Shoot reads Q.
        key(KeyCode.C, true);
        Assert.True(Buttons.Held("MenuOk"));
        key(KeyCode.C, false);
        Assert.Equal("A", Buttons.GetKey("MenuOk", BindingSourceType.DeviceBindingSource).Name);
        Assert.Equal("B", Buttons.GetKey("MenuBack", BindingSourceType.DeviceBindingSource).Name);
        Assert.Equal("Q", Buttons.GetKey("Shoot", BindingSourceType.KeyBindingSource).Name);

        // Bindings are saved to PlayerPrefs and the host is reset. The new scene must load them
        // back, along with the SwapSticks setting.
        Buttons.instance.SaveBindings();
        Host.Reset();
        PlayerPrefs.SetInt("SwapSticks", 1);
        scene();
        Assert.True(Logged("GAMEPAD: Loaded saved bindings"));
        Assert.Equal("F", Buttons.GetKey("Attack", BindingSourceType.KeyBindingSource).Name);
        Assert.True(Buttons.instance.IsSticksSwapped());
        // ResetBinds returns the actions to their defaults: V for Attack and Space for MenuOk.
        Buttons.ResetBinds();
        Assert.Equal("V", Buttons.GetKey("Attack", BindingSourceType.KeyBindingSource).Name);
        Assert.Equal("Space", Buttons.GetKey("MenuOk", BindingSourceType.None).Name);
    }
}
