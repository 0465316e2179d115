/*
 * Tests for the menu UI: a collectables grid, and an options menu with sub-menus, toggles and
 * yes/no prompts, opened from the title screen or the pause controller. Helpers build each scene
 * by hand. Every button gets a falling y position and listeners that keep the currently
 * highlighted buttons in the lit field. A test can then press keys a frame at a time and check
 * which button is lit, which context text shows and which sounds were posted. Tests follow paths
 * through grid navigation, toggles kept in the game config, resolution and exit prompts, a load of
 * the title scene, and a save and quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    const float dt = 0.02f;     // one fixed step a frame
    /// <summary>
    /// Filled and emptied by the highlight listeners that button adds, so it holds the buttons lit
    /// right now; most checks expect exactly one.
    /// </summary>
    readonly HashSet<UIButton> lit = new HashSet<UIButton>();
    UIMenuOptions options;
    UIMenu menu;
    UIPrompt toTitle, quit, resolution;
    /// <summary>
    /// Each new button is placed 10 below the previous one, so buttons stack in creation order.
    /// </summary>
    float y;

    /// <summary>
    /// A full key press, down for one frame and up for the next, so a following press is seen as a
    /// new tap.
    /// </summary>
    static void press(KeyCode key)
    {
        Input.SetKey(key, true);
        Host.Frame(dt);
        Input.SetKey(key, false);
        Host.Frame(dt);
    }

    static void sounds(params string[] names) =>
        Assert.All(names, n => Assert.Contains(AkSoundEngine.PostedEvents, e => e.eventName == n));

    /// <summary>
    /// Sets the active state before parenting; a null parent leaves the object at the scene root.
    /// </summary>
    static GameObject child(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent ? parent.transform : null);
        return go;
    }

    UIButton button(string name, GameObject parent, UnityAction action = null)
    {
        GameObject go = child(name, parent);
        // Decrements the shared y before using it, so the first button of a test sits at −10.
        go.transform.position = new Vector3(0, y -= 10, 0);
        go.AddComponent<Button>();
        UIButton b = go.AddComponent<UIButton>();
        b.onHighlight.AddListener(() => lit.Add(b));
        b.onDeHighlight.AddListener(() => lit.Remove(b));
        // Only buttons given an action get an onAction listener.
        if (action != null) b.onAction.AddListener(action);
        return b;
    }

    static ContextSensitiveMenu context(GameObject parent)
    {
        // The context text area sits on the menu's own child object; contextText reads it.
        ContextSensitiveMenu c = child("Context", parent).AddComponent<ContextSensitiveMenu>();
        c.textArea = c.gameObject.AddComponent<TextMeshProUGUI>();
        return c;
    }

    static void baseScene()
    {
        // Clears the static input pause before building the scene.
        Buttons.PauseInput(false);
        PixelCrushers.DialogueSystem.DialogueManager.SetLanguage("en");
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        // The chromatic toggle check reads its shader value from this material.
        cam.AddComponent<PostprocessingControl>().postMaterial = new Material(Shader.Find("Standard"));
        new GameObject("Buttons").AddComponent<Buttons>();
        new GameObject("Icons").AddComponent<ControllerIcons>();
        GameConfig.GetBool("aa");
    }

    UIPrompt prompt(string id, GameObject parent)
    {
        // Prompts start inactive and belong to the options menu, each with a Yes and a No button
        // beneath it.
        UIPrompt p = child(id, parent, false).AddComponent<UIPrompt>();
        (p.id, p.menu, p.buttonYes, p.buttonNo) = (id, options, button("Yes", p.gameObject), button("No", p.gameObject));
        return p;
    }

    // The options menu, closed, with its three sub-menus, the three prompts and the UI fader; on the title screen or in the pause menu.
    void optionsScene(bool title)
    {
        baseScene();
        GameObject go = child("Options", null, false);
        options = go.AddComponent<UIMenuOptions>();
        options.columnCount = 1;
        options.contextData = context(go);
        options.cursor = child("Cursor", null).AddComponent<UISelectionCursor>();
        GameObject main = options.mainOptionsSubMenu = child("Main", go);
        GameObject graphics = options.graphicsSubMenu = child("Graphics", go);
        GameObject access = options.accessSubMenu = child("Access", go);
        GameObject controller = options.controllerSubMenu = child("Controller", go);
        UIButton res = button("Resolution", main);
        // Moving right on Resolution switches to 1280 × 720, keeping 1920 × 1080 to go back to,
        // and opens the resolution prompt.
        res.onRight.AddListener(() => { options.SetResolution(1280, 720, 1920, 1080, 60, 60); options.OpenPrompt_Resolution(); });
        // With columnCount 1 the grid is one column in this order: Graphics, Access, Controller,
        // exit to title, exit game, Resolution (indexes 0 to 5).
        options.grid = new[] { button("Graphics", main, options.GraphicsOptions), button("Access", main, options.AccessOptions),
            button("Controller", main, options.ControllerOptions), button("ExitTitle", main, options.ExitSession),
            button("ExitGame", main, options.ExitGame), res };
        // Context ids match grid entries by index. So Graphics shows the exit-to-title text and
        // Access the quit text, as the title-screen test expects.
        options.ctxt = new[] { "exit_to_title", "exit_game", "resolution", "exit_to_title", "exit_game", "resolution" };
        options.gridGraphics = new[] { button("AA", graphics, () => options.Toggle("aa")) };
        options.ctxtGraphics = new[] { "ctxt_trinkets" };
        options.gridAccess = new[] { button("Flashing", access, () => options.Toggle("flashing")) };
        options.ctxtAccess = new[] { "ctxt_trinkets_active" };
        options.gridController = new[] { button("Rumble", controller, () => options.Toggle("rumble")) };
        options.ctxtController = new[] { "ctxt_trinkets" };
        options.promptExitToMenu = toTitle = prompt("exit_to_title", go);
        options.promptExitGame = quit = prompt("exit_game", go);
        options.promptResolution = resolution = prompt("resolution", go);
        GameObject fader = child("UIFader", null);
        fader.AddComponent<Image>();
        fader.AddComponent<UIFader>();
        // The title-screen test expects this setup to have the options menu open after two frames.
        if (title)
        {
            TitleScreen t = child("Title", null).AddComponent<TitleScreen>();
            t.optionsMenu = go;
            t.GainFocus(false);
        }
        else
            child("Pause", null).AddComponent<UIMenuPauseController>().pauseMenu = go;
    }

    /// <summary>
    /// Reads the context text of the collectables menu when one was set, otherwise of the options
    /// menu.
    /// </summary>
    string contextText => (menu ? menu : options).contextData.textArea.text;

    [Fact]
    public void CollectablesGridFollowsInputClicksLanguageAndBack()
    {
        baseScene();
        DialogueManager dm = new GameObject("Dialogue").AddComponent<DialogueManager>();
        dm.fonts = new[] { new TMP_FontAsset(), new TMP_FontAsset() };
        InventoryItem sword = new GameObject("sword").AddComponent<InventoryItem>();
        (sword.id, sword.stackCount) = ("sword", 1);
        new GameObject("Items").AddComponent<ItemDatabase>().items = new[] { sword };
        new GameObject("Inventory").AddComponent<Inventory>();
        GameObject go = child("Collectables", null, false);
        UIMenuCollectables menu = go.AddComponent<UIMenuCollectables>();
        (this.menu, menu.columnCount, menu.showUI3D) = (menu, 6, true);
        menu.contextData = context(go);
        menu.itemInfoTextArea = child("Info", go).AddComponent<TextMeshProUGUI>();
        // 24 cells in 6 columns make 4 rows, and the cell at row r, column c has index 6r + c.
        var cells = new UIButton[24];
        for (int i = 0; i < 24; i++) cells[i] = button("Cell" + i, go);
        // Cell 7 names the database item; cell 8 names an id that no item has.
        cells[7].gameObject.AddComponent<UICollectableCell>().itemId = "sword";
        cells[8].gameObject.AddComponent<UICollectableCell>().itemId = "shield";
        Ui3D ui3d = child("Ui3D", null).AddComponent<Ui3D>();
        child("Pause", null).AddComponent<UIMenuPauseController>().pauseMenu = go;
        Host.Frame(dt);
        // The 3D view stays hidden until the menu opens.
        Assert.False(ui3d.gameObject.activeSelf);

        press(KeyCode.Escape);
        // Opening through the pause controller stops time, shows the 3D view and lights cell 0.
        Assert.True(Time.timeScale == 0 && ui3d.gameObject.activeSelf);
        Assert.Equal(new[] { cells[0] }, lit);
        // row wraps left and right, column wraps up and down
        var path = new (KeyCode key, int index)[] { (KeyCode.A, 5), (KeyCode.D, 0), (KeyCode.W, 18), (KeyCode.S, 0), (KeyCode.D, 1), (KeyCode.S, 7) };
        // Traced from cell 0: A wraps to 5 at the row end, D returns to 0, W wraps to 18 in the
        // last row, S returns to 0, D goes to 1 and S to 7, one row down.
        foreach (var step in path)
        {
            press(step.key);
            Assert.Equal(new[] { cells[step.index] }, lit);
        }
        // Each of the six moves posts one navigation sound.
        Assert.Equal(6, AkSoundEngine.PostedEvents.FindAll(e => e.eventName == "MenuNavigation").Count);
        // Cell 7 holds the sword, so its description shows.
        Assert.StartsWith("A trinket", contextText);
        PixelCrushers.DialogueSystem.DialogueManager.SetLanguage("fr");
        Host.Frame(dt);
        // After a switch to French, the next frame shows the French text and gives the info text
        // the second font.
        Assert.StartsWith("Un bibelot", contextText);
        Assert.Same(dm.fonts[1], menu.itemInfoTextArea.font);

        // a clicked cell without its item: the browse text, with its button tag turned into an icon
        cells[8].GetComponent<Button>().onClick.Invoke();
        // The click lights cell 8 in the same way navigation would.
        Assert.Equal(new[] { cells[8] }, lit);
        Assert.Contains("Parcourir", contextText);
        Assert.DoesNotContain("BUTTON:", contextText);

        // Q closes the menu, restarts time and hides the 3D view.
        press(KeyCode.Q);
        Assert.True(Time.timeScale == 1 && !go.activeSelf && !ui3d.gameObject.activeSelf);
    }

    [Fact]
    public void OptionsOnTheTitleScreenOpenSubMenusToggleAndCloseWithEsc()
    {
        optionsScene(true);
        Host.Frames(2, dt);
        Assert.True(options.gameObject.activeSelf);
        Assert.Equal(new[] { options.grid[0] }, lit);
        // grid[0] shows the exit_to_title text because context ids go by index.
        Assert.Equal("Go back to the title screen?", contextText);

        press(KeyCode.S);
        Assert.Equal(new[] { options.grid[1] }, lit);
        Assert.Equal("Quit the game?", contextText);
        // The cursor moves gradually: right after the press it is still between the two buttons,
        // more than 0.1 from each.
        Assert.InRange(options.cursor.transform.position.y, options.grid[1].transform.position.y + 0.1f, options.grid[0].transform.position.y - 0.1f);

        // Space on grid[1] opens the Access sub-menu, hides the main one and lights the first
        // Access entry.
        press(KeyCode.Space);
        Assert.True(!options.mainOptionsSubMenu.activeSelf && options.accessSubMenu.activeSelf);
        Assert.Contains(options.gridAccess[0], lit);
        Assert.StartsWith("A trinket from", contextText);
        Host.Frames(2, dt);
        // Two frames later the cursor has reached the lit button.
        Assert.Equal(options.gridAccess[0].transform.position, options.cursor.transform.position);
        bool flashing = options.GetToggleState("flashing");
        press(KeyCode.Space);
        Assert.Equal(!flashing, options.GetToggleState("flashing"));

        // Q returns to the main sub-menu with grid[1] lit again, and Escape then closes the whole
        // menu.
        press(KeyCode.Q);
        Assert.True(options.mainOptionsSubMenu.activeSelf && !options.accessSubMenu.activeSelf);
        Assert.Equal("Quit the game?", contextText);
        press(KeyCode.Escape);
        Host.Frame(dt);
        Assert.False(options.gameObject.activeSelf);
        sounds("MenuConfirm", "SubMenuClose", "MenuClose");
    }

    [Fact]
    public void TogglesByInputAreKeptInTheConfig()
    {
        optionsScene(true);
        Host.Frames(2, dt);
        // Traced: Space opens Graphics, Space toggles AA, Q goes back, S moves to Access, Space
        // opens it and Space toggles flashing, with two frames after each press.
        foreach (KeyCode k in new[] { KeyCode.Space, KeyCode.Space, KeyCode.Q, KeyCode.S, KeyCode.Space, KeyCode.Space })
        {
            press(k);
            Host.Frames(2, dt);
        }
        // Each setting was toggled once, so both started on and are now off.
        Assert.False(GameConfig.GetBool("aa") || GameConfig.CanFlashEnemies());
        // Replaces the in-memory config and loads it again, so the checks read what was stored.
        GameConfig.gameConfig = new GameConfig.Config();
        GameConfig.Load();
        Assert.False(GameConfig.GetBool("aa") || GameConfig.CanFlashEnemies());
    }

    [Fact]
    public void OptionsTogglesStartFromTheConfigAndApply()
    {
        optionsScene(true);
        PostprocessingControl pp = PostprocessingControl.instance;
        // The post-processing state is set against the config, and two frames later it matches the
        // config again, so the menu applies the stored settings at start.
        pp.aa = !GameConfig.GetBool("aa");
        Host.Frames(2, dt);
        Assert.Equal(GameConfig.GetBool("aa"), pp.GetAAState());

        // Effects that can be read back for each toggle id; reflections is read from its last
        // logged line.
        var effects = new Dictionary<string, Func<bool>>
        {
            ["aa"] = pp.GetAAState, ["ao"] = pp.GetAOState, ["dof"] = pp.GetDofState,
            ["vsync"] = () => QualitySettings.vSyncCount == 1, ["fullscreen"] = () => Screen.fullScreen,
            ["chromatic"] = () => GameConfig.GetBool("chromatic") && pp.postMaterial.GetFloat("_Chromatic") == 0.03f,
            ["reflections"] = () => Debug.Lines.FindLast(l => l.StartsWith("Reflections")) == "Reflections: True",
        };
        // Each toggle is flipped twice so it ends where it began. Where an effect is listed, it
        // must follow the toggle both ways.
        foreach (string id in new[] { "aa", "ao", "dof", "reflections", "vsync", "xinput", "fullscreen", "flashing", "flashingfx", "blood", "chromatic", "rumble" })
        {
            for (int i = 0; i < 2; i++)
            {
                bool before = options.GetToggleState(id);
                options.Toggle(id);
                Assert.Equal(!before, options.GetToggleState(id));
                if (effects.TryGetValue(id, out Func<bool> on)) Assert.Equal(!before, on());
            }
        }
    }

    [Fact]
    public void OptionsPromptsInThePauseMenu()
    {
        optionsScene(false);
        Host.Frame(dt);
        // Escape opens the options through the pause controller.
        press(KeyCode.Escape);
        Assert.True(options.gameObject.activeSelf);

        // resolution: set, asked, reverted when the menu closes with the prompt open
        press(KeyCode.W);
        // W on the first entry wraps to the last one, Resolution.
        Assert.Contains(options.grid[5], lit);
        press(KeyCode.D);
        // The new resolution applies at once, and the prompt opens with No lit.
        Assert.Equal((1280, 720), (Screen.width, GameConfig.GetScreenHeight()));
        Assert.True(resolution.gameObject.activeSelf);
        Assert.Contains(resolution.buttonNo, lit);
        press(KeyCode.S);
        Assert.Contains(options.grid[5], lit);
        // Closing the menu with the prompt open acts as a no: the width goes back to 1920 and time
        // runs again.
        press(KeyCode.Escape);
        Assert.False(resolution.gameObject.activeSelf);
        Assert.Equal((1920, 1f), (Screen.width, Time.timeScale));

        // resolution kept on yes; "no" answered by keyboard reverts
        press(KeyCode.Escape);
        // Escape reopens the menu, D opens the prompt, A moves to Yes and Space keeps 1280.
        press(KeyCode.D);
        press(KeyCode.A);
        press(KeyCode.Space);
        Assert.Equal((false, 1280), (resolution.gameObject.activeSelf, Screen.width));
        // D opens the prompt again with No lit, and Space on No goes back to 1920.
        press(KeyCode.D);
        press(KeyCode.Space);
        Assert.Equal(1920, Screen.width);

        // exit to title: MenuBack cancels the prompt, then "yes" fades out and loads the title scene
        press(KeyCode.W);
        // Two moves up from Resolution reach the exit-to-title entry, index 3.
        press(KeyCode.W);
        press(KeyCode.Space);
        Assert.True(toTitle.gameObject.activeSelf);
        press(KeyCode.Q);
        // Q closes only the prompt; the menu stays open with time stopped.
        Assert.True(!toTitle.gameObject.activeSelf && Time.timeScale == 0);
        press(KeyCode.Space);
        // Space reopens the prompt, A moves to Yes and Space starts the UI fade.
        press(KeyCode.A);
        press(KeyCode.Space);
        Assert.True(UIFader.instance.IsFading());
        // After the fade the title scene is loaded, time runs again and the options menu is gone
        // with the old scene.
        Host.Run(0.6f, dt);
        Assert.Equal(("TitleScreen", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
        Assert.False(options);
        sounds("SceneExit");
    }

    [Fact]
    public void ExitGamePromptAnsweredByClickSavesAndQuits()
    {
        optionsScene(false);
        Host.Frame(dt);
        press(KeyCode.Escape);
        // a button that does not act on a click is only highlighted by it
        options.grid[3].canClickAction = false;
        options.grid[3].GetComponent<Button>().onClick.Invoke();
        Assert.True(lit.Contains(options.grid[3]) && !toTitle.gameObject.activeSelf);
        // Going through GotClicked with the exit-game entry opens the quit prompt.
        options.GotClicked(options.grid[4]);
        Assert.True(quit.gameObject.activeSelf);
        Host.Frame(dt);
        // No closes the prompt without requesting quit.
        quit.buttonNo.GetComponent<Button>().onClick.Invoke();
        Assert.False(quit.gameObject.activeSelf || Application.quitRequested);
        // ExitGame opens the prompt again for the Yes click.
        options.ExitGame();
        quit.buttonYes.GetComponent<Button>().onClick.Invoke();
        // Yes requests quit, and a SAVEDATA folder then exists under dataPath.
        Assert.True(Application.quitRequested && Directory.Exists(Path.Combine(dataPath, "SAVEDATA")));
    }
}
