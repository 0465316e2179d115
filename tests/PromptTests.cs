/*
 * Tests ControllerIcons, which turns BUTTON tags into keyboard names or sprite tags for the last
 * used device, and ButtonPrompt, which shows localized lines on a canvas made by UI_Canvas.
 * scene() builds the camera, input, icon sets, dialogue fonts and canvas, and the prompt helper
 * adds one prompt and lets it finish resizing. Pads and Use are internal so that RumbleLightTests
 * can build the same input setup. UI_Canvas.worldSpace and the dialogue language are static, so
 * tests that change them set them back.
 */
using InControl;
using TMPro;
using UnityEngine;
using Xunit;

public class PromptTests : GameTest
{
    /// <summary>
    /// 0.05 s frames make the prompt's 0.1 s resize take exactly two frames.
    /// </summary>
    const float dt = 0.05f;
    ControllerIcons icons;
    UI_Canvas ui;

    // The input objects of a scene: the main camera, the plug-in's manager and Buttons.
    internal static void Pads()
    {
        // Clears the static input pause, which may still be set from an earlier test.
        Buttons.PauseInput(false);
        GameObject cam = new GameObject("Main Camera");
        // The tag lets Camera.main and PlayerGlobal.GetCamera find it.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        new GameObject("InControl").AddComponent<InControlManager>();
        new GameObject("Buttons").AddComponent<Buttons>();
    }

    // A pad pressed once, so Buttons takes it as the last used device.
    internal static InputDevice Use(InputDeviceStyle style)
    {
        InputDevice pad = new InputDevice("Pad", style);
        InputManager.AttachDevice(pad);
        // Press, then release on the next frame, so Buttons records this pad as the last used
        // device without leaving a button held.
        pad.SetControl(InputControlType.Action4, 1);
        Host.Frame(dt);
        pad.SetControl(InputControlType.Action4, 0);
        Host.Frame(dt);
        return pad;
    }

    // Icons with a sprite set per device, the dialogue manager with a font per language, the UI canvas.
    void scene()
    {
        PixelCrushers.DialogueSystem.DialogueManager.SetLanguage("en");
        // Screen space is the default for these tests; the world-space test switches it on and
        // back.
        UI_Canvas.worldSpace = false;
        Pads();
        icons = new GameObject("Icons").AddComponent<ControllerIcons>();
        (icons.spritesDesktop, icons.spritesXbox, icons.spritesPs, icons.spritesSwitch) = (new TMP_SpriteAsset(), new TMP_SpriteAsset(), new TMP_SpriteAsset(), new TMP_SpriteAsset());
        // Index 0 is the English font and 1 the French font, as the language test checks.
        new GameObject("Dialogue").AddComponent<DialogueManager>().fonts = new[] { new TMP_FontAsset(), new TMP_FontAsset() };
        ui = new GameObject("UI_Canvas").AddComponent<UI_Canvas>();
        ui.gameUiRoot = new GameObject("World UI").transform;
        ui.gameUiRootScreenSpace = new GameObject("Screen UI").transform;
        ui.buttonPromptCanvasPrefab = Host.Prefab("PromptCanvas");
        Host.Frame(dt);
    }

    [Theory]
    [InlineData(InputDeviceStyle.Unknown, 0, "]E[ ]A/D[ <sprite=1> ]Space[ ]Q[")]
    [InlineData(InputDeviceStyle.XboxOne, 1, "<sprite=3> <sprite=10> <sprite=8> <sprite=0> <sprite=1>")]
    [InlineData(InputDeviceStyle.PlayStation4, 2, "<sprite=3> <sprite=10> <sprite=8> <sprite=0> <sprite=1>")]
    [InlineData(InputDeviceStyle.NintendoSwitch, 3, "<sprite=2> <sprite=10> <sprite=8> <sprite=1> <sprite=0>")]
    public void ParseStringTurnsTagsIntoTheDevicesIcons(InputDeviceStyle style, int set, string expected)
    {
        scene();
        // Holding W makes the keyboard the last used device.
        if (style == InputDeviceStyle.Unknown) Input.SetKey(KeyCode.W, true); else Use(style);
        Host.Frame(dt);
        // The keyboard gives bracketed key names, except RT, which is expected to become sprite 1;
        // the Switch set swaps the indices for CONFIRM and BACK.
        Assert.Equal(expected, ControllerIcons.ParseString("BUTTON:INTERACT BUTTON:LEFTRIGHT BUTTON:RT BUTTON:CONFIRM BUTTON:BACK"));
        // The expected set is picked by the row's index, in the same order as the fields.
        Assert.Same(new[] { icons.spritesDesktop, icons.spritesXbox, icons.spritesPs, icons.spritesSwitch }[set], ControllerIcons.GetSpriteAsset());
    }

    [Fact]
    public void SwappedSticksSwapTheStickIconsAndButtonNamesMapOnPadsOnly()
    {
        scene();
        // With no pad used, a button name comes back unchanged.
        Assert.Equal("Action1", ControllerIcons.getSpriteFromButtonName("Action1"));
        Use(InputDeviceStyle.PlayStation5);
        Buttons.instance.SwapSticks(true);
        // With swapped sticks the left stick shows sprite 5 and the right shows sprite 4.
        Assert.Equal("<sprite=5> <sprite=4>", ControllerIcons.ParseString("BUTTON:LEFTSTICK BUTTON:RIGHTSTICK"));
        Assert.Equal("<sprite=15>", ControllerIcons.getSpriteFromButtonName("Options"));
    }

    // A prompt as its prefab holds it (contents with background and text as its first child), placed by
    // UI_Canvas, with the lines of an id shown, once it has resized (0.1 s).
    ButtonPrompt prompt(Vector3 at)
    {
        GameObject contents = new GameObject("Contents");
        ButtonPrompt bp = new GameObject("Prompt").AddComponent<ButtonPrompt>();
        contents.transform.SetParent(bp.transform);
        bp.textPrompt = contents.AddComponent<TextMeshProUGUI>();
        // Background and text sit on the same first child, the object the prompt shows and hides.
        bp.bgTrans = contents.AddComponent<RectTransform>();
        bp.tweenCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        // X overshoots to 1.2 at mid-tween while Y follows the linear curve.
        bp.tweenCurveX = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));
        bp.worldAnchor = new GameObject("Anchor").transform;
        bp.worldAnchor.position = at;
        bp.SetCanvas(ui.AddButtonPrompt(bp.transform));
        Host.Frame(dt);
        // Contents stay hidden until a prompt is set.
        Assert.False(contents.activeSelf);
        bp.SetPrompt("ctxt_trinkets_active");
        // The English text is 39 characters, so the expected width is 39 × 18 / 0.3 + 100 = 2440.
        Assert.Equal(39 * 18 / 0.3f + 100, bp.bgTrans.sizeDelta.x, 2);
        Host.Frames(2, dt);
        Assert.False(bp.IsResizing());
        return bp;
    }

    [Fact]
    public void PromptShowsTheLinesAsIconsSizedTweenedAndPlacedOnScreen()
    {
        scene();
        ButtonPrompt bp = prompt(new Vector3(0, 1, 5));
        GameObject canvas = bp.transform.parent.gameObject, contents = bp.transform.GetChild(0).gameObject;
        // With worldSpace off, the prompt's canvas goes under the screen-space root.
        Assert.Same(ui.gameUiRootScreenSpace, canvas.transform.parent);
        Assert.Equal("A trinket from your travels.  ]B[ Close", bp.textPrompt.text);
        Assert.Same(DialogueManager.instance.fonts[0], bp.textPrompt.font);
        bp.SetVisible(true);
        Host.Frame(dt);
        // One frame into the tween, X is 1.2 and Y is 0.5, each times the 1.8 screen-space scale.
        Assert.Equal(new Vector3(1.2f, 0.5f, 1) * 1.8f, bp.transform.localScale);
        Assert.Equal(PlayerGlobal.GetCamera().WorldToScreenPoint(bp.worldAnchor.position), bp.transform.position);
        Host.Frame(dt);
        Assert.Equal(Vector3.one * 1.8f, bp.transform.localScale);

        // A show soon after a hide is held back; it takes effect only once three more frames have
        // passed.
        bp.SetVisible(false);
        Host.Frames(2, dt);
        bp.SetVisible(true);
        Assert.False(contents.activeSelf);
        Host.Frames(3, dt);
        bp.SetVisible(true);
        Assert.True(contents.activeSelf);

        // Changing the language re-reads the id's text and font on the next frame.
        PixelCrushers.DialogueSystem.DialogueManager.SetLanguage("fr");
        Host.Frame(dt);
        Assert.Equal("Un bibelot de vos voyages.  ]B[ Fermer", bp.textPrompt.text);
        Assert.Same(DialogueManager.instance.fonts[1], bp.textPrompt.font);
        PixelCrushers.DialogueSystem.DialogueManager.SetLanguage("en");

        Object.Destroy(bp.gameObject);
        // Destroying the prompt is expected to take its canvas with it.
        Assert.True(canvas == null);
    }

    [Fact]
    public void WorldSpacePromptSitsOnItsAnchorAndHidesWhileTheCameraTurnsAndOnForceHide()
    {
        scene();
        UI_Canvas.worldSpace = true;
        CameraRotationControl turn = new GameObject("Rig").AddComponent<CameraRotationControl>();
        ButtonPrompt bp = prompt(new Vector3(0, 1, 5));
        GameObject contents = bp.transform.GetChild(0).gameObject;
        // In world space the canvas goes under the world root, one level above the prompt.
        Assert.Same(ui.gameUiRoot, bp.transform.parent.parent);
        bp.SetVisible(true);
        Host.Frame(dt);
        Assert.Equal(new Vector3(0, 1, 5), bp.transform.position);
        // World-space scale has no 1.8 factor: mid-tween X is 1.2 and Y is 0.5.
        Assert.Equal(new Vector3(1.2f, 0.5f, 1), bp.transform.localScale);
        // While the camera turns, the prompt hides; 0.5 s later it shows again.
        turn.Rotate(90, 2);
        Host.Frame(dt);
        Assert.False(contents.activeSelf);
        Host.Run(0.5f, dt);
        Assert.True(contents.activeSelf);
        bp.ForceHide();
        Host.Frame(dt);
        Assert.False(contents.activeSelf);
        UI_Canvas.worldSpace = false;
    }
}
