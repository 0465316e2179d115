/*
 * Runs an options menu made of four button grids: main, graphics, accessibility and controller.
 * Each grid keeps its own selection index, previously highlighted index and parallel context
 * strings. currentSubWindow decides which grid every navigation, click and highlight handler works
 * on. Boolean settings are read once from GameConfig into toggleStates, flipped by Toggle, written
 * back with GameConfig.SetBool and applied to post-processing, the screen or quality settings.
 * Opening a prompt sets currentPrompt and clears canMove, which blocks navigation until the prompt
 * closes. The back input in FixedUpdate closes a prompt first, then leaves a submenu, and
 * otherwise leaves the whole menu.
 */
using Cinemachine.PostFX;
using InControl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMenuOptions : UIMenu
{
	/// <summary>
	/// Main-menu buttons, laid out row by row; up and down move through them in steps of
	/// columnCount.
	/// </summary>
	public UIButton[] grid;
	/// <summary>
	/// Context text for each main button, read as ctxt[i] whenever grid[i] is highlighted, so it
	/// needs at least as many entries as grid.
	/// </summary>
	public string[] ctxt;
    public UIButton[] gridGraphics;
    public string[] ctxtGraphics;
    public UIButton[] gridAccess;
    public string[] ctxtAccess;
    public UIButton[] gridController;
    public string[] ctxtController;
    /// <summary>
    /// A value of -1 means no button in that grid has been highlighted yet, so updateIndex skips
    /// the DeHighlight call.
    /// </summary>
    int oldIndex = -1;
    int oldIndexGraphics = -1;
    int oldIndexAccess = -1;
    int oldIndexControl = -1;

    int index = 0;
    int indexGraphics = 0;
    public int rowCount;
    /// <summary>
    /// Up/down step size, shared by all four grids.
    /// </summary>
    public int columnCount;
    int indexAccess = 0;
    int indexControl = 0;

    bool isOnConsole;
    bool didInit;
    /// <summary>
    /// Tracks whether the back input was already held on the previous tick, so one press acts only
    /// once instead of on every tick it stays held.
    /// </summary>
    bool button;

    /// <summary>
    /// Once set, FixedUpdate ignores the back input until OnDisable clears it.
    /// </summary>
    bool closingMenuTitle = false;

    /// <summary>
    /// The active window; handlers compare it against each submenu and treat any other value,
    /// including null, as the main grid.
    /// </summary>
    GameObject currentSubWindow;

    /// <summary>
    /// Keyed by option id. It is filled only once in init, because Dictionary.Add throws on a key
    /// that already exists.
    /// </summary>
    private Dictionary<string, bool> toggleStates = new Dictionary<string, bool>();

    public GameObject mainOptionsSubMenu, graphicsSubMenu, accessSubMenu, controllerSubMenu;

    /// <summary>
    /// The open prompt, or null when none is open; leaveMenuClosePrompts and FixedUpdate compare
    /// against it.
    /// </summary>
    UIPrompt currentPrompt;
    public UIPrompt promptExitToMenu;
    /// <summary>
    /// Set when leaving to the title is confirmed; FixedUpdate waits for the fade to finish before
    /// acting on it.
    /// </summary>
    bool returnToTitleFlag;

    public UIPrompt promptExitGame;
    public UIPrompt promptResolution;
    /// <summary>
    /// The resolution to restore if the resolution prompt is declined; these stay 0 until
    /// SetResolution has run.
    /// </summary>
    int oldResX, oldResY, oldRefresh;

    /// <summary>
    /// Loads settings and highlights the first main button. The cursor is forced onto grid[0]
    /// whatever index holds.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        init();

        if (cursor && grid[0] != null)
            cursor.ForceHighlight(grid[0]);
    }

    /// <summary>
    /// Reads every toggle from GameConfig on the first call only, so Toggle and GetToggleState can
    /// call it safely before Start runs.
    /// </summary>
    void init()
	{
		if (!didInit) {
			// Runs before any submenu is active, so it falls into the main-grid branch and
			// highlights grid[index].
			updateIndex ();

			didInit = true;

			toggleStates.Add("aa", GameConfig.GetBool("aa"));
			toggleStates.Add("ao", GameConfig.GetBool("ao"));
			toggleStates.Add("dof", GameConfig.GetBool("dof"));
			toggleStates.Add("reflections", GameConfig.GetBool("reflections"));
            toggleStates.Add("fullscreen", GameConfig.GetBool("fullscreen"));
            toggleStates.Add("vsync", GameConfig.GetBool("vsync"));
            toggleStates.Add("chromatic", GameConfig.GetBool("chromatic"));
            toggleStates.Add("xinput", GameConfig.GetBool("xinput"));
            toggleStates.Add("flashing", GameConfig.GetBool("flashing"));
            toggleStates.Add("flashingfx", GameConfig.GetBool("flashingfx"));
            toggleStates.Add("blood", GameConfig.GetBool("blood"));
            toggleStates.Add("rumble", GameConfig.GetBool("rumble"));

            // Only AA, AO, DOF and fullscreen are reapplied here, and only when a
            // PostprocessingControl instance exists; the other toggles just take their stored
            // value.
            if (PostprocessingControl.instance)
            {
                PostprocessingControl.instance.SetAAState(toggleStates["aa"]);
                PostprocessingControl.instance.SetAOState(toggleStates["ao"]);
                PostprocessingControl.instance.SetDofState(toggleStates["dof"]);
                SetFullscreen(toggleStates["fullscreen"]);
            }
		}
	}

    /// <summary>
    /// Every time the menu opens, it resets to the main window with all submenus hidden. index is
    /// kept, so the context shows the last main selection.
    /// </summary>
    void OnEnable()
    {
        currentSubWindow = mainOptionsSubMenu;

        if (graphicsSubMenu != null)
            graphicsSubMenu.SetActive(false);
        if (accessSubMenu != null)
            accessSubMenu.SetActive(false);
        if (controllerSubMenu != null)
            controllerSubMenu.SetActive(false);

        mainOptionsSubMenu.SetActive(true);
        populateContextData(ctxt[index]);
    }

    /// <summary>
    /// Closes any open prompt so it cannot stay modal after the menu is hidden, and lets the back
    /// input work again the next time the menu opens.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        leaveMenuClosePrompts();
        closingMenuTitle = false;
    }

    /// <summary>
    /// Moves the cursor onto the selected button of whichever grid is active, falling back to the
    /// main grid.
    /// </summary>
    protected override void UpdateCursor()
    {
        if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
        {
            if (cursor)
                cursor.Highlight(gridGraphics[indexGraphics]);
        }
        else if (accessSubMenu != null && currentSubWindow == accessSubMenu)
        {
            if (cursor)
                cursor.Highlight(gridAccess[indexAccess]);
        }
        else if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
        {
            if (cursor)
                cursor.Highlight(gridController[indexControl]);
        }
        else
        {
            if (cursor)
                cursor.Highlight(grid[index]);
        }
    }

	/// <summary>
	/// While a return to the title is pending, this skips the base update and all input handling
	/// until the fader has stopped.
	/// </summary>
	protected override void FixedUpdate()
	{
        if (returnToTitleFlag)
        {
            if (UIFader.instance && !UIFader.instance.IsFading())
            {
                GameSceneManager.ReturnToTitle();
                returnToTitleFlag = false;
            }
            return;
        }
            

        base.FixedUpdate();

        if (!closingMenuTitle)
        {
            // The back input is read only while the game is paused or a title screen exists; Esc
            // counts only on the title screen.
            if (Time.timeScale <= 0f || TitleScreen.instance)
            {
                if (Buttons.Held("MenuBack") || (TitleScreen.instance != null && Buttons.Held("Esc")))
                {
                    if (!button)
                    {
                        button = true;

                        // Priority: an open prompt is closed first; otherwise an open submenu
                        // returns to the main options; only then does the whole menu close.
                        if (currentPrompt == null)
                        {
                            if (!backToMainOptions())
                            {
                                if (UIMenuPauseController.instance)
                                    UIMenuPauseController.instance.UnPause();
                                if (TitleScreen.instance)
                                {
                                    TitleScreen.instance.GainFocus(true);

                                    SoundEngine.Event("MenuClose", gameObject);

                                    // Blocks further back handling while the title screen takes
                                    // focus back.
                                    closingMenuTitle = true;
                                }

                                Debug.Log("BACK TO MAIN MENU");
                                return;
                            }
                        }
                        else
                        {
                            leaveMenuClosePrompts();
                            return;
                        }
                    }
                }
                else
                {
                    button = false;
                }
            }
        }
		
	}

    /// <summary>
    /// Each ClosePrompt call with false clears currentPrompt and restores canMove. For the
    /// resolution prompt, false also reverts to the old resolution. After either of the first two
    /// branches currentPrompt is null, so the exit-game check cannot also match.
    /// </summary>
    void leaveMenuClosePrompts()
    {
        if(currentPrompt == promptResolution)
        {
            ClosePrompt_Resolution(false);
            promptResolution.ForceClosed();
        }
        else if (currentPrompt == promptExitToMenu)
        {
            ClosePrompt_ExitToMenu(false);
            promptExitToMenu.ForceClosed();
        }
            

        if (currentPrompt == promptExitGame)
        {
            ClosePrompt_ExitGame(false);
            promptExitGame.ForceClosed();
        }
    }

    /// <summary>
    /// False while a prompt is open or after leaving to the title is confirmed; every input handler
    /// below does nothing while it is false.
    /// </summary>
    bool canMove = true;
	/// <summary>
	/// Left and right do not change the selection; they go to the selected button's own Left
	/// handler, so navigation between buttons is vertical only.
	/// </summary>
	protected override void onLeftEvent()
	{
		if (canMove) {
            if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
            {
                if (gridGraphics[indexGraphics])
                    gridGraphics[indexGraphics].Left();
            }
            else if (accessSubMenu != null && currentSubWindow == accessSubMenu)
            {
                if (gridAccess[indexAccess])
                    gridAccess[indexAccess].Left();
            }
            else if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
            {
                if (gridController[indexControl])
                    gridController[indexControl].Left();
            }
            else 
            {
                if (grid[index])
                    grid[index].Left();
            }
			
		}
		
	}

	/// <summary>
	/// Mirror of onLeftEvent, passing the input to the selected button's Right handler.
	/// </summary>
	protected override void onRightEvent()
	{
		if (canMove) {
            if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
            {
                if (gridGraphics[indexGraphics])
                    gridGraphics[indexGraphics].Right();
            }
            else if (accessSubMenu != null && currentSubWindow == accessSubMenu)
            {
                if (gridAccess[indexAccess])
                    gridAccess[indexAccess].Right();
            }
            else if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
            {
                if (gridController[indexControl])
                    gridController[indexControl].Right();
            }
            else
            {
                if (grid[index])
                    grid[index].Right();
            }
        }
		
	}

	/// <summary>
	/// Steps back one row and wraps to the last button. Example: columnCount 1 with 5 buttons,
	/// index 0 becomes -1 and then 4. With columnCount 2, index 1 also wraps to 4, not to the same
	/// column.
	/// </summary>
	protected override void onUpEvent()
	{
		if (canMove) {
            if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
            {
                indexGraphics -= columnCount;

                if (indexGraphics < 0)
                    indexGraphics = gridGraphics.Length - 1;

            }
            else if (accessSubMenu != null && currentSubWindow == accessSubMenu)
            {
                indexAccess -= columnCount;

                if (indexAccess < 0)
                    indexAccess = gridAccess.Length - 1;

            }
            else if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
            {
                indexControl -= columnCount;

                if (indexControl < 0)
                    indexControl = gridController.Length - 1;
            }
            else
            {
                index -= columnCount;

                if (index < 0)
                    index = grid.Length - 1;
            }
			
			// Highlights the new button and refreshes the context text for the active grid.
			updateIndex ();

			SoundEngine.Event("MenuNavigation", gameObject);
		}
		
	}

	/// <summary>
	/// Steps forward one row and wraps to 0. Example: 5 buttons with columnCount 2, index 3 becomes
	/// 5, which is past the end, so 0.
	/// </summary>
	protected override void onDownEvent()
	{
		if (canMove) {
            if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
            {
                indexGraphics += columnCount;

                if (indexGraphics >= gridGraphics.Length)
                    indexGraphics = 0;

            }
            else if (accessSubMenu != null && currentSubWindow == accessSubMenu)
            {
                indexAccess += columnCount;

                if (indexAccess >= gridAccess.Length)
                    indexAccess = 0;
            }
            else if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
            {
                indexControl += columnCount;

                if (indexControl >= gridController.Length)
                    indexControl = 0;
            }
            else
            {
                index += columnCount;

                if (index >= grid.Length)
                    index = 0;
            }
			
			updateIndex ();

			SoundEngine.Event("MenuNavigation", gameObject);

		}
		
	}

	/// <summary>
	/// Runs the base click handling, then the selected button's Action in the active grid.
	/// </summary>
	protected override void onClickEvent()
	{

        if (canMove)
        {
            base.onClickEvent();

            if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
            {
                if (gridGraphics[indexGraphics])
                    gridGraphics[indexGraphics].Action();
            }
            else if (accessSubMenu != null && currentSubWindow == accessSubMenu)
            {
                if (gridAccess[indexAccess])
                    gridAccess[indexAccess].Action();
            }
            else if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
            {
                if (gridController[indexControl])
                    gridController[indexControl].Action();
            }
            else
            {
                if (grid[index])
                    grid[index].Action();
            }

           
		}
		
	}

	/// <summary>
	/// Dehighlights the previous button of the active grid, highlights the current one and
	/// remembers it. When old and new are the same, the button simply ends up highlighted again.
	/// </summary>
	void updateIndex()
	{
        Debug.Log("index: " + index);

        if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
        {
            if (oldIndexGraphics >= 0)
                gridGraphics[oldIndexGraphics].DeHighlight();

            gridGraphics[indexGraphics].Highlight();

            oldIndexGraphics = indexGraphics;

            populateContextData(ctxtGraphics[indexGraphics]);
        }
        else if(accessSubMenu != null && currentSubWindow == accessSubMenu)
        {
            if (oldIndexAccess >= 0)
                gridAccess[oldIndexAccess].DeHighlight();

            gridAccess[indexAccess].Highlight();

            oldIndexAccess = indexAccess;

            populateContextData(ctxtAccess[indexAccess]);
        }
        else if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
        {
            if (oldIndexControl >= 0)
                gridController[oldIndexControl].DeHighlight();

            gridController[indexControl].Highlight();

            oldIndexControl = indexControl;

            populateContextData(ctxtController[indexControl]);
        }
        else
        {
            if (oldIndex >= 0)
                grid[oldIndex].DeHighlight();
            
            grid[index].Highlight();

            oldIndex = index;

            populateContextData(ctxt[index]);
        }

    }

    /// <summary>
    /// Handles a pointer click. The button's action runs first, then any matching prompt closes,
    /// then the selection of the active grid jumps to the clicked button. Clicks are ignored while
    /// canMove is false.
    /// </summary>
    public override void GotClicked(UIButton button)
    {
        if (canMove)
        {
            // Captured before Action runs, so if the action switches windows, the main-grid lookup
            // below still reflects the window the click came from.
            bool onMainOptions = (currentSubWindow == mainOptionsSubMenu);

            if (button.canClickAction)
                button.Action();

            // Each ClosePrompt call acts only if its prompt is the current one, so a yes/no button
            // of a prompt that is not open has no effect.
            if (button == promptExitToMenu.buttonYes)
                ClosePrompt_ExitToMenu(true);
            else if (button == promptExitToMenu.buttonNo)
                ClosePrompt_ExitToMenu(false);
            else if (button == promptExitGame.buttonYes)
                ClosePrompt_ExitGame(true);
            else if (button == promptExitGame.buttonNo)
                ClosePrompt_ExitGame(false);
            else if (button == promptResolution.buttonYes)
                ClosePrompt_Resolution(true);
            else if (button == promptResolution.buttonNo)
                ClosePrompt_Resolution(false);

            if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
            {
                for (int i = 0; i < gridGraphics.Length; i++)
                {
                    if (gridGraphics[i] == button)
                    {
                        indexGraphics = i;
                        updateIndex();
                        return;
                    }
                }  
            }

            if (accessSubMenu != null && currentSubWindow == accessSubMenu)
            {            
                for (int i = 0; i < gridAccess.Length; i++)
                {
                    if (gridAccess[i] == button)
                    {
                        indexAccess = i;
                        updateIndex();
                        return;
                    }
                    else
                        continue;
                }
            }

            if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
            {
                for (int i = 0; i < gridController.Length; i++)
                {
                    if (gridController[i] == button)
                    {
                        indexControl = i;
                        updateIndex();
                        return;
                    }
                    else
                        continue;
                }
            }

            if (onMainOptions)
            {
                for (int i = 0; i < grid.Length; i++)
                {
                    if (grid[i] == button)
                    {
                        index = i;
                        updateIndex();
                        return;
                    }
                    else
                    continue;
                }
            }
        }
    }

	/// <summary>
	/// Flips one option, applies it where it has a live effect, and stores it. An id with no entry
	/// in toggleStates makes the log line below throw KeyNotFoundException.
	/// </summary>
	public void Toggle(string id)
	{
		init ();

		Debug.Log ("Toggle Option: " + id + " from toggleStates: " + toggleStates[id]);

		if (id == "aa")
		{
			toggleStates["aa"] = !toggleStates["aa"];

            if (PostprocessingControl.instance)
                PostprocessingControl.instance.SetAAState(toggleStates["aa"]);

		}
		else if (id == "ao")
		{
			toggleStates["ao"] = !toggleStates["ao"];

            if (PostprocessingControl.instance)
                PostprocessingControl.instance.SetAOState(toggleStates["ao"]);

        }
		else if (id == "dof")
		{
			
			toggleStates["dof"] = !toggleStates["dof"];

            if (PostprocessingControl.instance)
                PostprocessingControl.instance.SetDofState(toggleStates["dof"]);

		}
		else if (id == "reflections")
		{

			toggleStates["reflections"] = !toggleStates["reflections"];

            PlanarRealtimeReflection.SetGameConfigReflections(toggleStates["reflections"]);

		}
		else if (id == "vsync")
		{
			toggleStates["vsync"] = !toggleStates["vsync"];

			// A vSyncCount of 1 waits for every vertical blank; 0 turns vsync off.
			if(toggleStates["vsync"])
				QualitySettings.vSyncCount = 1;

			else
				QualitySettings.vSyncCount = 0;
		}
		else if (id == "xinput")
		{
			Debug.Log ("Toggle xinput");
			toggleStates ["xinput"] = !toggleStates ["xinput"];
		}
		else if (id == "fullscreen")
		{
			toggleStates["fullscreen"] = !toggleStates["fullscreen"];

            SetFullscreen(toggleStates["fullscreen"]);
			
		}
		else if (id == "flashing")
		{
			toggleStates["flashing"] = !toggleStates["flashing"];
		}
		else if (id == "flashingfx")
		{
			toggleStates["flashingfx"] = !toggleStates["flashingfx"];
		}
		else if (id == "blood")
		{
			toggleStates["blood"] = !toggleStates["blood"];
		}
		else if (id == "chromatic")
		{
			toggleStates["chromatic"] = !toggleStates["chromatic"];
			GameConfig.SetBool("chromatic", toggleStates["chromatic"]);

            // Enabling sets the chromatic strength to 0.03, and disabling switches the effect off.
            if (PostprocessingControl.instance)
            {
                if (toggleStates["chromatic"])
                {
                    PostprocessingControl.instance.SetChromaticValue(0.03f);
                }  
                else
                {
                    PostprocessingControl.instance.SetChromatic(false);
                }
                    
            }
		}
        else if (id == "rumble")
        {
            toggleStates["rumble"] = !toggleStates["rumble"];

            // When rumble is switched on, a one-off test rumble plays. When it is switched off,
            // nothing is sent here, and the general write below stores false.
            if (toggleStates["rumble"])
            {
                GameConfig.SetBool("rumble", true);

                if (RumbleShake.instance)
                    RumbleShake.instance.Rumble(1, .2f, RumbleShake.RumbleCurve.Linear);
            }
        }
		// Every branch ends here, so every toggled id is written back to GameConfig.
		GameConfig.SetBool(id, toggleStates[id]);

		Debug.Log ("Toggle Option : " + id + " now set to toggleStates: " + toggleStates[id]);

	}

	/// <summary>
	/// Ids that were never loaded report true rather than throwing.
	/// </summary>
	public bool GetToggleState(string id)
	{
		init ();

		if (!toggleStates.ContainsKey (id))
			return true;
		else
			return toggleStates [id];
	}

	public void ExitSession()
	{
        Debug.Log("Back to title");
        OpenPrompt_ExitToMenu();
    }

	public void ExitGame()
	{
        Debug.Log("Exit Game");
        OpenPrompt_ExitGame();
    }

    /// <summary>
    /// Clears every main-grid highlight, shows the graphics window, clears all graphics highlights,
    /// and then highlights the remembered indexGraphics, so exactly one graphics button ends up
    /// lit. AccessOptions and ControllerOptions follow the same steps for their own grids.
    /// </summary>
    public void GraphicsOptions()
    {
        Debug.Log("Graphics Options menu selected");

        for (int i = 0; i < grid.Length; i++)
        {
            if (grid[i] != null)
                grid[i].DeHighlight();
        }

        mainOptionsSubMenu.SetActive(false);
        graphicsSubMenu.SetActive(true);

        currentSubWindow = graphicsSubMenu;

        for (int i = 0; i < gridGraphics.Length; i++)
        {
            if (gridGraphics[i] != null)
                gridGraphics[i].DeHighlight();
        }

        updateIndex();
        UpdateCursor();

        if (cursor)
            cursor.Hide(0.03f);

        SoundEngine.Event("MenuConfirm", gameObject);
    }

    public void AccessOptions()
    {
        Debug.Log("Accessibility Options menu selected");

        for (int i = 0; i < grid.Length; i++)
        {
            if (grid[i] != null)
                grid[i].DeHighlight();
        }

        mainOptionsSubMenu.SetActive(false);
        accessSubMenu.SetActive(true);

        currentSubWindow = accessSubMenu;

        for (int i = 0; i < gridAccess.Length; i++)
        {
            if (gridAccess[i] != null)
                gridAccess[i].DeHighlight();
        }

        updateIndex();
        UpdateCursor();

        if (cursor)
            cursor.Hide(0.03f);

        SoundEngine.Event("MenuConfirm", gameObject);
    }

    public void ControllerOptions()
    {
        Debug.Log("Controller Options menu selected");

        for (int i = 0; i < grid.Length; i++)
        {
            if (grid[i] != null)
                grid[i].DeHighlight();
        }


        mainOptionsSubMenu.SetActive(false);
        controllerSubMenu.SetActive(true);

        currentSubWindow = controllerSubMenu;

        for (int i = 0; i < gridController.Length; i++)
        {
            if (gridController[i] != null)
                gridController[i].DeHighlight();
        }

        updateIndex();
        UpdateCursor();

        if (cursor)
            cursor.Hide(0.03f);
        SoundEngine.Event("MenuConfirm", gameObject);
    }

    /// <summary>
    /// Returns true after closing whichever submenu is open and restoring the main grid's highlight
    /// and cursor. It returns false when already on the main window, which tells FixedUpdate to
    /// leave the menu instead.
    /// </summary>
    bool backToMainOptions()
    {
        if (graphicsSubMenu != null && currentSubWindow == graphicsSubMenu)
        {
            mainOptionsSubMenu.SetActive(true);
            graphicsSubMenu.SetActive(false);

            currentSubWindow = mainOptionsSubMenu;

            updateIndex();
            UpdateCursor();

            SoundEngine.Event("SubMenuClose", gameObject);
            return true;
        }
        else if (accessSubMenu != null && currentSubWindow == accessSubMenu)
        {
            mainOptionsSubMenu.SetActive(true);
            accessSubMenu.SetActive(false);

            currentSubWindow = mainOptionsSubMenu;

            updateIndex();
            UpdateCursor();

            SoundEngine.Event("SubMenuClose", gameObject);
            return true;
        }
        else if (controllerSubMenu != null && currentSubWindow == controllerSubMenu)
        {
            mainOptionsSubMenu.SetActive(true);
            controllerSubMenu.SetActive(false);

            currentSubWindow = mainOptionsSubMenu;

            updateIndex();
            UpdateCursor();

            SoundEngine.Event("SubMenuClose", gameObject);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Makes the exit-to-title prompt current and blocks menu navigation until it closes.
    /// </summary>
    public void OpenPrompt_ExitToMenu()
    {
        currentPrompt = promptExitToMenu;
        promptExitToMenu.GainFocus(true);

        canMove = false;
    }

    /// <summary>
    /// Confirming fades out over 0.5 seconds and sets returnToTitleFlag. canMove is then cleared
    /// again, so the menu stays frozen until FixedUpdate returns to the title.
    /// </summary>
    public void ClosePrompt_ExitToMenu(bool value)
    {
        if (currentPrompt == promptExitToMenu)
        {
            currentPrompt = null;
            promptExitToMenu.LoseFocus(true);
            Debug.Log("CLOSE EXIT TO TITLE PROMPT: " + value);

            canMove = true;
            if (value)
            {
                SoundEngine.Event("SceneExit", gameObject);
                returnToTitleFlag = true;
                UIFader.instance.FadeOut(0.5f, true, null);
                canMove = false;
            }
        }
    }

    public void OpenPrompt_ExitGame()
    {
        currentPrompt = promptExitGame;
        promptExitGame.GainFocus(true);

        canMove = false;
    }

    /// <summary>
    /// Confirming saves the game state before quitting the application.
    /// </summary>
    public void ClosePrompt_ExitGame(bool value)
    {
        if (currentPrompt == promptExitGame)
        {
            currentPrompt = null;

            canMove = true;

            promptExitGame.LoseFocus(true);
            Debug.Log("CLOSE EXIT GAME PROMPT: " + value);
            if (value)
            {
                SoundEngine.Event("SceneExit", gameObject);
                GameSave.SaveGameState();
                Application.Quit();
            }
        }
    }

    public void OpenPrompt_Resolution()
    {
        currentPrompt = promptResolution;
        promptResolution.GainFocus(true);

        canMove = false;
    }

    /// <summary>
    /// Declining restores the resolution stored by SetResolution; accepting keeps the resolution
    /// already applied.
    /// </summary>
    public void ClosePrompt_Resolution(bool value)
    {
        if (currentPrompt == promptResolution)
        {
            currentPrompt = null;

            canMove = true;

            promptResolution.LoseFocus(true);
            Debug.Log("CLOSE RESOLUTION PROMPT: " + value);
            if (!value)
            {
                doSetResolution(oldResX, oldResY, oldRefresh);
            }
        }
    }

    /// <summary>
    /// Applies the new resolution at once, then stores the previous one so
    /// ClosePrompt_Resolution(false) can revert to it.
    /// </summary>
    public void SetResolution(int x, int y, int xOld, int yOld, int newRefreshRate, int prevRefreshRate)
    {
        Debug.Log("SET RESOLUTION: " + x + " x " + y + " newRefreshRate: " + newRefreshRate);
        
        doSetResolution(x, y, newRefreshRate);

        oldResX = xOld;
        oldResY = yOld;
        oldRefresh = prevRefreshRate;
    }

    /// <summary>
    /// Width, height and refresh rate must all be above 1. For example, 0 from oldResX before any
    /// SetResolution call only logs and changes nothing. Otherwise the resolution is applied using
    /// the stored fullscreen state and saved to GameConfig.
    /// </summary>
    void doSetResolution(int x, int y, int refresh)
    {
        Debug.Log("TODO SET RES CODE: " + x + "  x  " + y);

        if (x > 1 && y > 1 && refresh > 1)
        {
            Screen.SetResolution(x, y, toggleStates["fullscreen"], refresh);

            GameConfig.SetResolution(new Resolution() { width = x, height = y, refreshRate = refresh });
        }
        else
        {
            Debug.Log("TRIED TO SET 0 RESOLUTION");
        }
    }

    /// <summary>
    /// Reapplies the current width and height with toggleStates["fullscreen"]; both shown callers
    /// pass that same state.
    /// </summary>
    public void SetFullscreen(bool value)
    {
        Screen.SetResolution(Screen.width, Screen.height, toggleStates["fullscreen"]);
    }

    /// <summary>
    /// Routes a prompt close by its id to the matching ClosePrompt method; unknown ids do nothing.
    /// </summary>
    public override void Close(string id, bool value)
    {
        if (id == "exit_to_title")
        {
            ClosePrompt_ExitToMenu(value);
        }
        else if (id == "exit_game")
        {
            ClosePrompt_ExitGame(value);
        }
        else if (id == "resolution")
        {
            ClosePrompt_Resolution(value);
        }

    }

}
