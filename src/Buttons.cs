/*
 * Wraps InControl in one input layer for the game. Start creates a PlayerActionSet of named
 * actions, gives them keyboard, mouse and gamepad defaults, lets bindings saved in PlayerPrefs
 * override those, and wraps each action in a Button stored under a string id. FixedUpdate, which
 * Update also calls while time is stopped, turns every Button into held and tapped flags and
 * caches the Move and Aim axes; static accessors such as Tapped, Held and Axis read them through
 * the instance set in Awake. Device events and every FixedUpdate reclassify devices, marking those
 * without fresh input passive. Rebinding runs through ListenForRebind and the ListenOptions
 * callbacks registered in Start, and a binding taken by one menu action from another menu action
 * is swapped between the two.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;

public class Buttons : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. Every static accessor goes through it, so those accessors either return
	/// defaults or need a live Buttons object in the scene.
	/// </summary>
	public static Buttons instance;

	/// <summary>
	/// Holds every InControl action the game reads. The strings passed to CreatePlayerAction become
	/// the action names that isMenuBind compares against.
	/// </summary>
	public class PlayerActions : PlayerActionSet {
		public PlayerAction Up;
		public PlayerAction Down;
		public PlayerAction Left;
		public PlayerAction Right;
		
		public PlayerAction D_Up;
		public PlayerAction D_Down;
		public PlayerAction D_Left;
		public PlayerAction D_Right;
		
		public PlayerAction M_Up;
		public PlayerAction M_Down;
		public PlayerAction M_Left;
		public PlayerAction M_Right;

		public PlayerAction AimUp;
		public PlayerAction AimDown;
		public PlayerAction AimLeft;
		public PlayerAction AimRight;

		
		public PlayerAction Attack;
		public PlayerAction AttackHeavy;
		public PlayerAction Dodge;
		public PlayerAction Shoot;
		public PlayerAction Action;
		public PlayerAction SwitchWeapon;
		public PlayerAction LockMoveAim;
		
		/// <summary>
		/// Composite axes built from the four directional actions above; they are read into axis
		/// and axis2 each FixedUpdate.
		/// </summary>
		public PlayerTwoAxisAction Move;
		public PlayerTwoAxisAction Aim;

        
        public PlayerAction Restart;
        public PlayerAction Pause;


        public PlayerAction MenuLeft;
        public PlayerAction MenuRight;
        
        public PlayerAction MouseSlash;
        public PlayerAction MouseShoot;
        public PlayerAction MouseDodge;
        public PlayerAction MouseSlashHeavy;
		public PlayerAction MouseLook;
        public PlayerAction Esc;
        public PlayerAction MenuOk;
        public PlayerAction MenuBack;
        
        public PlayerActions()
        {
            Left = CreatePlayerAction ("Move Left");
            Right = CreatePlayerAction ("Move Right");
            Up = CreatePlayerAction ("Move Up");
            Down = CreatePlayerAction ("Move Down");
            
            
            D_Left = CreatePlayerAction ("DPad Left");
            D_Right = CreatePlayerAction ("DPad Right");
            D_Up = CreatePlayerAction ("DPad Up");
            D_Down = CreatePlayerAction ("DPad Down");
            
            M_Left = CreatePlayerAction ("MenuDPad Left");
            M_Right = CreatePlayerAction ("MenuDPad Right");
            M_Up = CreatePlayerAction ("MenuDPad Up");
            M_Down = CreatePlayerAction ("MenuDPad Down");
            
            AimLeft = CreatePlayerAction ("Aim Left");
            AimRight = CreatePlayerAction ("Aim Right");
            AimUp = CreatePlayerAction ("Aim Up");
            AimDown = CreatePlayerAction ("Aim Down");
            
            Attack = CreatePlayerAction("Attack");
            AttackHeavy = CreatePlayerAction("AttackHeavy");
            Dodge = CreatePlayerAction("Dodge");
            Shoot = CreatePlayerAction("Shoot");
            Action = CreatePlayerAction("Action");
            SwitchWeapon = CreatePlayerAction("SwitchWeapon");
            LockMoveAim = CreatePlayerAction("LockMoveAim");

            // The arguments are negative X, positive X, negative Y and positive Y, so Move.X runs
            // from Left to Right and Move.Y runs from Down to Up. Aim below is built the same way
            // from the Aim actions.
            Move = CreateTwoAxisPlayerAction (Left, Right, Down, Up );
			Aim = CreateTwoAxisPlayerAction ( AimLeft, AimRight, AimDown, AimUp );

			// The action is named "Reset" while the field is Restart, and both Button id and saved
			// data use the action name.
			Restart = CreatePlayerAction("Reset");
            Pause = CreatePlayerAction("Pause");

            MenuLeft = CreatePlayerAction("MenuLeft");
            MenuRight = CreatePlayerAction("MenuRight");
            
            MouseSlash = CreatePlayerAction("MouseSlash");
            MouseSlashHeavy = CreatePlayerAction("MouseSlashHeavy");
            MouseShoot = CreatePlayerAction("MouseShoot");
            MouseDodge = CreatePlayerAction("MouseDodge");
			MouseLook = CreatePlayerAction("MouseLook");
            MenuOk = CreatePlayerAction("MenuOk");
            MenuBack = CreatePlayerAction("MenuBack");
            Esc = CreatePlayerAction("Esc");
        }
    }
    
    /// <summary>
    /// The style and class of the device behind the most recent pressed Button. GetMainBinding uses
    /// them to choose which binding name to show.
    /// </summary>
    InputDeviceStyle currentInputDeviceType;
    InputDeviceClass currentInputDeviceClass;
    /// <summary>
    /// Maps the string ids used by Tapped, Held, GetKey and GetBindingName to Buttons. It stays
    /// null until Start runs, which GetBindingName checks for.
    /// </summary>
    Dictionary<string, Button> buttonList;
    /// <summary>
    /// axis caches Move and axis2 caches Aim, refreshed every FixedUpdate unless input is paused.
    /// </summary>
    Vector2 axis, axis2;
    private PlayerActions actions;
    /// <summary>
    /// Set true only at the end of Start, so Tapped, Held and the related methods return false
    /// until every binding and callback is in place.
    /// </summary>
    bool initialised = false;

    /// <summary>
    /// Bindings that rebinding refuses and that GetKey and GetMainBinding skip: arrow keys, Escape,
    /// Return, keypad Enter, the system buttons and both sticks' directions. Lookups use
    /// List.Contains, which calls Equals, so a match depends on binding sources comparing equal by
    /// their key or control rather than by reference.
    /// </summary>
    List<InControl.BindingSource> ignoreKeysList = new List<InControl.BindingSource>();

    #region stealkeys
    /// <summary>
    /// Treats mouse and keyboard as one device, so a keyboard binding still counts as the current
    /// device's binding after the last press came from the mouse.
    /// </summary>
    static bool SameDevice(InputDeviceClass d1, InputDeviceClass d2)
    {
        if(d1 == d2)
            return true;
        if(d1 == InControl.InputDeviceClass.Mouse && d2 == InControl.InputDeviceClass.Keyboard)
            return true;
        if(d2 == InControl.InputDeviceClass.Mouse && d1 == InControl.InputDeviceClass.Keyboard)
            return true;
        return false;
    }
    
    /// <summary>
    /// Pending state for a menu bind swap. swapOldBind fills it when a listen finds a binding, and
    /// tryExecuteSwap consumes it when the binding is added. swapBind is the rebound action's
    /// former binding, and oldSwapBind is the newly pressed one.
    /// </summary>
    InControl.BindingSource swapBind, oldSwapBind;
    InControl.PlayerAction targetSwapAction, fromSwapAction;
    #endregion
    
    /// <summary>
    /// The device checkInputDevices most recently left non-passive, returned by GetLastUsedDevice.
    /// </summary>
    InControl.InputDevice lastUsed;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Vibrates each device with its own trigger values, then sets its light bar to a hue that
    /// cycles once a second. For example, at 2.25 s realtime, Mathf.Repeat gives a hue of 0.25.
    /// </summary>
    void HandleInputUpdate(ulong updateTick, float deltaTime)
    {
        for ( int i = 0, c = InputManager.Devices.Count; i < c; i++ )
        {
            var device = InputManager.Devices[i];

            device.Vibrate( device.LeftTrigger, device.RightTrigger );

            var color = Color.HSVToRGB( Mathf.Repeat(Time.realtimeSinceStartup, 1.0f), 1.0f, 1.0f );
            device.SetLightColor( color.r, color.g, color.b );
        }
    }

    void HandleSetup()
    {
        Debug.Log("GAMEPAD: Setup");
    }

    void HandleReset()
    {

        Debug.Log("GAMEPAD: Reset");
    }

    public bool IsInitialised(){
        return initialised;
    }
    
    /// <summary>
    /// Attach, detach and active-device changes all rerun the passive classification so that
    /// lastUsed and the Passive flags match the new device list.
    /// </summary>
    void onDeviceAttached(InputDevice i){
        checkInputDevices();
        Debug.Log("GAMEPAD: Attached: " +  i.Name);
    }
    void onDeviceDetached(InputDevice i){
        checkInputDevices();
        Debug.Log("GAMEPAD: Detached: " + i.Name);
    }
    void onDeviceChanged(InputDevice i){
        checkInputDevices();
        Debug.Log("GAMEPAD: Active device changed to: " + i.Name);
    }

    /// <summary>
    /// The order here matters. Defaults are added before the Buttons are built, so each Button's
    /// constructor log shows a binding. LoadBindings runs after the defaults so saved data replaces
    /// them. initialised is set last so the static queries stay off until everything exists.
    /// </summary>
    void Start(){

        Debug.Log("Initialise Controls");
        actions = new PlayerActions();

        InputManager.OnDeviceAttached += onDeviceAttached;
        InputManager.OnDeviceDetached += onDeviceDetached;
        InputManager.OnActiveDeviceChanged += onDeviceChanged;
        InputManager.OnSetup += HandleSetup;
        InputManager.OnReset += HandleReset;

        // A move direction answers to the left stick, the arrow key and the WASD key. SwapSticks
        // later exchanges the stick bindings between the Move and Aim actions.
        actions.Left.AddDefaultBinding (InputControlType.LeftStickLeft );
        actions.Left.AddDefaultBinding (Key.LeftArrow);
        actions.Left.AddDefaultBinding (Key.A);

        actions.Right.AddDefaultBinding (InputControlType.LeftStickRight);
        actions.Right.AddDefaultBinding (Key.RightArrow);
        actions.Right.AddDefaultBinding (Key.D);

        actions.Up.AddDefaultBinding (InputControlType.LeftStickUp);
        actions.Up.AddDefaultBinding (Key.UpArrow);
        actions.Up.AddDefaultBinding (Key.W);

        actions.Down.AddDefaultBinding (InputControlType.LeftStickDown);
        actions.Down.AddDefaultBinding (Key.DownArrow);
        actions.Down.AddDefaultBinding (Key.S);
        
        // The D_ actions share the D-pad with the M_ menu actions below and also get number keys 1
        // to 4.
        actions.D_Left.AddDefaultBinding (new DeviceBindingSource( InputControlType.DPadLeft));
        actions.D_Left.AddDefaultBinding (Key.Key2);

        actions.D_Right.AddDefaultBinding (new DeviceBindingSource( InputControlType.DPadRight));
        actions.D_Right.AddDefaultBinding (Key.Key3);

        actions.D_Up.AddDefaultBinding (new DeviceBindingSource( InputControlType.DPadUp));
        actions.D_Up.AddDefaultBinding (Key.Key1);

        actions.D_Down.AddDefaultBinding (new DeviceBindingSource( InputControlType.DPadDown));
        actions.D_Down.AddDefaultBinding (Key.Key4);
        
        
        // These menu D-pad defaults are added again by ForceMenuDpadBinds a few ticks after each
        // rebind listen ends.
        actions.M_Left.AddDefaultBinding (InputControlType.DPadLeft);
        actions.M_Right.AddDefaultBinding (InputControlType.DPadRight);
        actions.M_Up.AddDefaultBinding (InputControlType.DPadUp);
        actions.M_Down.AddDefaultBinding (InputControlType.DPadDown);

        actions.AimLeft.AddDefaultBinding (InputControlType.RightStickLeft);
        actions.AimRight.AddDefaultBinding (InputControlType.RightStickRight);
        actions.AimUp.AddDefaultBinding (InputControlType.RightStickUp);
        actions.AimDown.AddDefaultBinding (InputControlType.RightStickDown);
        
        actions.Attack.AddDefaultBinding (Key.V);
        actions.Attack.AddDefaultBinding (InputControlType.Action3);

        actions.AttackHeavy.AddDefaultBinding (Key.B);
        actions.AttackHeavy.AddDefaultBinding (InputControlType.RightTrigger);

        // Space, C and gamepad Action1 also drive MenuOk below, and Action2 and Q also drive
        // MenuBack. The linked ids given to AddButton pair these actions.
        actions.Dodge.AddDefaultBinding (Key.Space);
        actions.Dodge.AddDefaultBinding (Key.C);
        actions.Dodge.AddDefaultBinding (InputControlType.Action1);

        actions.Action.AddDefaultBinding (Key.E);
        actions.Action.AddDefaultBinding (InputControlType.Action4);

        actions.Shoot.AddDefaultBinding (InputControlType.Action2);
        actions.Shoot.AddDefaultBinding (Key.Q);
        
        actions.LockMoveAim.AddDefaultBinding (Key.Z);
        actions.LockMoveAim.AddDefaultBinding (InputControlType.LeftTrigger);
        
        actions.Restart.AddDefaultBinding (InputControlType.Back);
        actions.Restart.AddDefaultBinding (Key.R);

        // Return and Escape open the pause menu, and they and the system buttons sit in
        // ignoreKeysList, so a rebind can never take them away.
        actions.Pause.AddDefaultBinding(InputControlType.Menu);
        actions.Pause.AddDefaultBinding(InputControlType.Start);
        actions.Pause.AddDefaultBinding(InputControlType.Options);
        actions.Pause.AddDefaultBinding(InputControlType.TouchPadButton);
        actions.Pause.AddDefaultBinding (Key.Return);
        actions.Pause.AddDefaultBinding (Key.Escape);



        actions.MenuLeft.AddDefaultBinding (Key.Z);
        actions.MenuLeft.AddDefaultBinding (InputControlType.LeftBumper);
        
        actions.MenuRight.AddDefaultBinding (Key.X);
        actions.MenuRight.AddDefaultBinding (InputControlType.RightBumper);
        
        actions.MouseSlash.AddDefaultBinding(Mouse.LeftButton);

        actions.MouseSlashHeavy.AddDefaultBinding(Mouse.MiddleButton);

        actions.MouseShoot.AddDefaultBinding(Mouse.RightButton);
        actions.MouseDodge.AddDefaultBinding(Key.Space);
		actions.MouseLook.AddDefaultBinding(Key.LeftShift);

        actions.Esc.AddDefaultBinding(Key.Escape);
        
        actions.MenuOk.AddDefaultBinding(Key.Space);
        actions.MenuOk.AddDefaultBinding(Key.C);
        actions.MenuOk.AddDefaultBinding(InputControlType.Action1);
        
        actions.MenuBack.AddDefaultBinding(InputControlType.Action2);
        actions.MenuBack.AddDefaultBinding(Key.Q);
        
        // Each id must be unique, because Dictionary.Add throws on a duplicate key. The third
        // argument is stored as linkedBindId and is read only in the swap check's log line.
        buttonList = new Dictionary<string,Button>();
        AddButton("Shoot", actions.Shoot, "MenuBack");
        AddButton("Action", actions.Action);
        AddButton("SwitchWeapon", actions.SwitchWeapon);
        AddButton("Attack", actions.Attack);
        AddButton("AttackHeavy", actions.AttackHeavy);
        AddButton("Dodge", actions.Dodge, "MenuOk");
        AddButton("Reset", actions.Restart);
        AddButton("LockMoveAim", actions.LockMoveAim);

        AddButton("Left", actions.Left);
        AddButton("Right", actions.Right);
        AddButton("Up", actions.Up);
        AddButton("Down", actions.Down);
        
        AddButton("D_Left", actions.D_Left);
        AddButton("D_Right", actions.D_Right);
        AddButton("D_Up", actions.D_Up);
        AddButton("D_Down", actions.D_Down);

        AddButton("M_Left", actions.M_Left);
        AddButton("M_Right", actions.M_Right);
        AddButton("M_Up", actions.M_Up);
        AddButton("M_Down", actions.M_Down);
        
        AddButton("MenuLeft", actions.MenuLeft);
        AddButton("MenuRight", actions.MenuRight);

        AddButton("Pause", actions.Pause);

        AddButton("MouseSlash", actions.MouseSlash);
        AddButton("MouseShoot", actions.MouseShoot);
        AddButton("MouseDodge", actions.MouseDodge);
		AddButton("MouseLook", actions.MouseLook);
        AddButton("MouseSlashHeavy", actions.MouseSlashHeavy);
        AddButton("Esc", actions.Esc);
        
        AddButton("MenuOk", actions.MenuOk, "Dodge");
        AddButton("MenuBack", actions.MenuBack, "Shoot");

        // Each entry is a fresh instance, so IgnoreBind finds a binding only if binding sources
        // compare equal by value.
        ignoreKeysList.Add(new KeyBindingSource(new Key[]{ Key.UpArrow }));
        ignoreKeysList.Add(new KeyBindingSource(new Key[]{ Key.DownArrow }));
        ignoreKeysList.Add(new KeyBindingSource(new Key[]{ Key.LeftArrow }));
        ignoreKeysList.Add(new KeyBindingSource(new Key[]{ Key.RightArrow }));
        ignoreKeysList.Add(new KeyBindingSource(new Key[]{ Key.Escape }));
        ignoreKeysList.Add(new KeyBindingSource(new Key[]{ Key.Return }));
        ignoreKeysList.Add(new KeyBindingSource(new Key[]{ Key.PadEnter }));
        
        ignoreKeysList.Add(new InControl.DeviceBindingSource(InputControlType.Start));
        ignoreKeysList.Add(new InControl.DeviceBindingSource(InputControlType.Menu));
        ignoreKeysList.Add(new InControl.DeviceBindingSource(InputControlType.Back));
        ignoreKeysList.Add(new InControl.DeviceBindingSource(InputControlType.Options));
        ignoreKeysList.Add(new InControl.DeviceBindingSource(InputControlType.TouchPadButton));

        ignoreKeysList.Add(new InControl.DeviceBindingSource( InputControlType.LeftStickLeft ));
        ignoreKeysList.Add(new InControl.DeviceBindingSource( InputControlType.LeftStickRight ));
        ignoreKeysList.Add(new InControl.DeviceBindingSource( InputControlType.LeftStickUp));
        ignoreKeysList.Add(new InControl.DeviceBindingSource( InputControlType.LeftStickDown ));
        
        ignoreKeysList.Add(new InControl.DeviceBindingSource( InputControlType.RightStickLeft ));
        ignoreKeysList.Add(new InControl.DeviceBindingSource( InputControlType.RightStickRight ));
        ignoreKeysList.Add(new InControl.DeviceBindingSource( InputControlType.RightStickUp ));
        ignoreKeysList.Add(new InControl.DeviceBindingSource( InputControlType.RightStickDown ));

        // Runs after the ignore list is filled. SwapSticks, which it may call, saves nothing here
        // because saveBinds is false.
        LoadBindings();

		// Runs when a listen catches an input, before it is added. Returning false cancels the
		// listen and returning true lets InControl add the binding. listeningForRebind is cleared
		// first so FixedUpdate starts its countdown whichever way this ends.
		actions.ListenOptions.OnBindingFound = (action, binding) => {
            Debug.Log("jdoe test - " + action.Name + " " + action.ActiveDevice + "  " + binding.Name + " " + binding.DeviceName);
            listeningForRebind = false;

            // Pressing Escape aborts the rebind and leaves the action's bindings unchanged.
            if (binding == new KeyBindingSource(new Key[]{ Key.Escape })){
                Debug.Log("Esc...");
                action.StopListeningForBinding();
                return false;
            }

            // Core keys and stick directions cannot be assigned. The listen stops and the old
            // binding stays.
            if (IgnoreBind(binding)) {
                Debug.Log("Cannot bind core button");
                action.StopListeningForBinding();
                return false;
            }
            // For the four menu actions, this records whether another menu action already holds
            // the pressed binding, so it can be swapped once the binding is added.
            if(isMenuBind(action)){
                swapOldBind(binding, action);
            }
			return true;
		};

        // Finishes the swap prepared in OnBindingFound, once the new binding is actually on the
        // action.
        actions.ListenOptions.OnBindingAdded += (action, binding) => {
            Debug.Log("Binding added... " + binding.DeviceName + ": " + binding.Name + " action: " + action.Name + " " );
            if(isMenuBind(action)){
                tryExecuteSwap();
            }
		};

        actions.ListenOptions.OnBindingRejected += (action, binding, reason) => {
            Debug.Log("Binding rejected... " + reason);
			
		};
        initialised =true;
        Debug.Log("GAMEPAD: List Devices: " + InputManager.Devices.Count);
        foreach(InputDevice i in InputManager.Devices)
            if(i != null)
                Debug.Log("GAMEPAD: - Device: " + i.Name);
        
        listBindings();
    }
    /// <summary>
    /// Compares against the action names from the PlayerActions constructor. Button ids play no
    /// part, so renaming an action there changes which actions swap.
    /// </summary>
    bool isMenuBind(PlayerAction action)
    {
        return action.Name == "MenuOk" || action.Name == "MenuBack" || action.Name == "MenuLeft" || action.Name == "MenuRight";
    }
    void printOldBinding(InControl.BindingSource oldBind)
    {
        foreach(KeyValuePair<string,Button> kvp in buttonList){
            if(kvp.Value.action.HasBinding(oldBind)){
                Debug.Log("STEAL BIND [" + oldBind.Name + "] FROM : " + kvp.Key);
            }
        }
    }
    /// <summary>
    /// Finds the first menu Button whose action already has oldBind. It records that action as the
    /// target, oldBind as the binding being taken, and a binding of the same source type from
    /// newAction as what the target will get instead. Example: MenuOk holds Space and MenuBack
    /// holds Q. When MenuBack is rebound to Space, the target is MenuOk and swapBind is Q, so
    /// MenuOk ends up on Q. When no menu action holds oldBind, nothing is recorded and
    /// tryExecuteSwap does nothing.
    /// </summary>
    void swapOldBind(InControl.BindingSource oldBind, InControl.PlayerAction newAction)
    {
        if(newAction != null){
            Debug.Log("MTest try swap old: " + oldBind.DeviceClass + " " + oldBind.DeviceStyle + " " + oldBind.Name);
            foreach(KeyValuePair<string,Button> kvp in buttonList){
                Debug.Log("SwapBind Check: " + newAction.Name + " + " + kvp.Value.linkedBindId + " id: " + kvp.Value.id);
                if(isMenuBind(kvp.Value.action) && kvp.Value.action.HasBinding(oldBind)){
                    targetSwapAction = kvp.Value.action;
                    Debug.Log("JohnD newAction: " + newAction.Name);
                    swapBind = getOldBind(newAction, oldBind.BindingSourceType);
                    oldSwapBind = oldBind;
                    fromSwapAction = newAction;
                    break;
                }
            }

        }
    }

    /// <summary>
    /// Returns the action's first non-ignored binding of the given source type. Failing that it
    /// returns the first binding of any kind, and null only when the action has no bindings.
    /// </summary>
    InControl.BindingSource getOldBind(PlayerAction action, InControl.BindingSourceType bType)
    {
        for(int i = 0; i < action.Bindings.Count; i++){
            Debug.Log("MTest try: " + action.Bindings[i].Name + " " + action.Bindings[i].DeviceName + " " + action.Bindings[i].DeviceStyle + " " + action.Bindings[i].DeviceClass + " + " + action.Bindings[i].BindingSourceType);
            if(action.Bindings[i].BindingSourceType == bType && !instance.IgnoreBind(action.Bindings[i])){
                Debug.Log("MTest succeed: " + action.Bindings[i].Name + " " + action.Bindings[i].DeviceName + " " + action.Bindings[i].DeviceStyle + " " + action.Bindings[i].DeviceClass );
                return action.Bindings[i];
            }
        }

        if(action.Bindings.Count > 0)
            return action.Bindings[0];
        
        return null;
    }

    /// <summary>
    /// Gives the target action the rebound action's former binding in place of the one it lost, and
    /// swaps the pair back the other way on fromSwapAction. It then clears the pending state so a
    /// later add without a fresh OnBindingFound does nothing. It returns whether the target's
    /// replacement succeeded.
    /// </summary>
    bool tryExecuteSwap(){
        bool success = false;
        if(targetSwapAction != null && swapBind != null){
            success = targetSwapAction.ReplaceBinding(oldSwapBind, swapBind);
            if(fromSwapAction != null){
                fromSwapAction.ReplaceBinding(swapBind, oldSwapBind);
            }
            Debug.Log("JDTestnew - targetAction: " + targetSwapAction.Name + " targetBind: " + swapBind.Name + " fromAction: " + (fromSwapAction != null ? fromSwapAction.Name : "none") + " oldBind: " + (oldSwapBind != null ? oldSwapBind.Name : "none"));
            Debug.Log("STEAL: swap success: " + success + " old: " + (oldSwapBind != null ? oldSwapBind.Name : "none") + " new: " + swapBind.Name + " target: " + targetSwapAction.Name);
        }
        oldSwapBind = swapBind = null;
        targetSwapAction = null;
        return success;
    }

    /// <summary>
    /// The optional linkedBind id defaults to an empty string.
    /// </summary>
    void AddButton(string id, InControl.PlayerAction action, string linkedBind = ""){
        buttonList.Add(id, new Button(id, action, linkedBind));
    }

    /// <summary>
    /// Returns the display name of the binding that fits the current device. An unknown id, or a
    /// call before Start builds buttonList, returns the id itself.
    /// </summary>
    public string GetBindingName(string buttonId)
    {
        if(buttonList != null && buttonList.ContainsKey(buttonId))
		{
            return buttonList[buttonId].GetMainBinding();
        }
        else
            return buttonId;
    }
    
    void listBindings(){
        var list = actions.Shoot.Bindings;

        Debug.Log("Dodge bindings: ");
        for(int i = 0; i < list.Count; i++){
            if(list[i].BindingSourceType == InControl.BindingSourceType.DeviceBindingSource)
                Debug.Log(" - " + list[i].Name + " type: " + list[i].BindingSourceType);
        }
    }

    /// <summary>
    /// Static, so it pauses button and axis sampling for every caller. While paused, FixedUpdate
    /// skips the sampling step, and held, tapped and the axes keep their last values instead of
    /// being reset.
    /// </summary>
    static bool inputPaused = false;
    public static void PauseInput(bool value){
        inputPaused = value;
    }
    /// <summary>
    /// Only non-passive controllers rumble, so checkInputDevices decides which gamepads react. Any
    /// negative strength stops vibration, and zero or more vibrates at that strength.
    /// </summary>
    public void Rumble(float str){
        
        for(int i = 0; i < InputManager.Devices.Count; i++){
            if(InputManager.Devices[i].DeviceClass == InputDeviceClass.Controller && !InputManager.Devices[i].Passive){
                if(str >= 0)
                    InputManager.Devices[i].Vibrate( str );
                else
                    InputManager.Devices[i].StopVibration();
            }
        }
    }
    public static InControl.InputDevice GetLastUsedDevice(){
        if(instance != null)
            return instance.lastUsed;
        return null;
    }
    /// <summary>
    /// When no device has a known style, every device is made non-passive and lastUsed ends on the
    /// last one in the list. Otherwise each device stays non-passive only if it had a button press
    /// or stick or D-pad change this update, and lastUsed ends on the last such device in list
    /// order. With two gamepads, only the one just touched keeps driving input. If nothing moved,
    /// all devices go passive and lastUsed is unchanged.
    /// </summary>
    void checkInputDevices(){
        int count = InputManager.Devices.Count;
        int valid = 0;
        for(int i = 0; i < count; i++){
            if(InputManager.Devices[i].DeviceStyle != InputDeviceStyle.Unknown)
                valid++;
        }
        
        if(valid <= 0){
            for(int i = 0; i < count; i++){
                InputManager.Devices[i].Passive =false;
                lastUsed = InputManager.Devices[i];
            }
        }else{
            for(int i = 0; i < count; i++){
                if(InputManager.Devices[i].DeviceStyle == InputDeviceStyle.Unknown){
                    if(count > 1){
                        if(InputManager.Devices[i].AnyButtonWasPressed || InputManager.Devices[i].LeftStick.HasChanged || InputManager.Devices[i].DPad.HasChanged || InputManager.Devices[i].RightStick.HasChanged){
                            InputManager.Devices[i].Passive = false;
                            lastUsed = InputManager.Devices[i];
                        }else{
                            InputManager.Devices[i].Passive = true;
                        }
                    }
                    else{
                        InputManager.Devices[i].Passive =false;
                        lastUsed = InputManager.Devices[i];
                    }
                }
                else{
                    if(InputManager.Devices[i].AnyButtonWasPressed || InputManager.Devices[i].LeftStick.HasChanged || InputManager.Devices[i].DPad.HasChanged || InputManager.Devices[i].RightStick.HasChanged){
                        InputManager.Devices[i].Passive = false;
                        lastUsed = InputManager.Devices[i];
                    }else{
                        InputManager.Devices[i].Passive = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Logs the same split between known and unknown devices that checkInputDevices uses, along
    /// with the press and stick checks for each device.
    /// </summary>
    public void DebugLogging(){
        int count = InputManager.Devices.Count;
        int valid = 0;
        for(int i = 0; i < count; i++){
            if(InputManager.Devices[i].DeviceStyle != InputDeviceStyle.Unknown)
                valid++;
        }
        if(valid <= 0){
            Debug.Log("Gamepad: Only UNKNOWN devices");
            for(int i = 0; i < count; i++)
                Debug.Log(" - Gamepad[" + i + "]: " + InputManager.Devices[i].Name + " + " + InputManager.Devices[i].DeviceStyle + " + " + InputManager.Devices[i].DeviceClass);
        }else{
            Debug.Log("Gamepad: At least 1 valid device");
            for(int i = 0; i < count; i++){
                Debug.Log(" - Gamepad[" + i + "]: " + InputManager.Devices[i].Name + " + " + InputManager.Devices[i].DeviceStyle + " + " + InputManager.Devices[i].DeviceClass);
                Debug.Log(" - Gamepad PressCheck[" + i + "] WasPressed: " + InputManager.Devices[i].AnyButtonWasPressed.ToString());
                Debug.Log(" - Gamepad PressCheck[" + i + "] Stick: " + InputManager.Devices[i].LeftStick.HasChanged.ToString());
            }
        }
    }

    /// <summary>
    /// After a listen ends, wasListening counts down from 3, one tick at a time, and the menu D-pad
    /// bindings are re-added on the tick it reaches 0. Example: listening stops, so 3 becomes 2,
    /// then 1, then 0, and ForceMenuDpadBinds runs on the third tick.
    /// </summary>
    void FixedUpdate()
    {
        if(!listeningForRebind && wasListening > 0){
            wasListening--;
            if(wasListening == 0){
                ForceMenuDpadBinds();
            }
        }
        checkInputDevices();
        if(inputPaused)
            return;
        // tapped is true only on the first tick a press is seen (held still false), and
        // tappedExcludeMouse also requires the press to come from a non-mouse device. The current
        // device style and class follow whichever pressed Button is visited last.
        foreach(KeyValuePair<string,Button> kvp in buttonList){
            Button el = kvp.Value;
            el.tapped = false;
            el.tappedExcludeMouse = false;
            if(el.action.IsPressed){
                if(!el.held){
                    el.tapped = true;
                    if(el.action.LastDeviceClass != InputDeviceClass.Mouse)
                        el.tappedExcludeMouse = true;
                }

                el.held = true;
                currentInputDeviceType = el.action.LastDeviceStyle;
                currentInputDeviceClass = el.action.LastDeviceClass;
            }else{
                el.held = false;
            }
        }
        
        axis.x = actions.Move.X;
        axis.y = actions.Move.Y;
        
        axis2.x = actions.Aim.X;
        axis2.y = actions.Aim.Y;
    }

    /// <summary>
    /// Re-adds the D-pad defaults to the M_ actions after a rebind, so the menu stays navigable by
    /// D-pad.
    /// </summary>
    public void ForceMenuDpadBinds()
    {
        actions.M_Left.AddDefaultBinding (InputControlType.DPadLeft);
        actions.M_Right.AddDefaultBinding (InputControlType.DPadRight);
        actions.M_Up.AddDefaultBinding (InputControlType.DPadUp);
        actions.M_Down.AddDefaultBinding (InputControlType.DPadDown);
    }

    /// <summary>
    /// Unity does not run FixedUpdate while timeScale is 0, so sampling is driven from Update then.
    /// Tapped and Held therefore still work in paused menus.
    /// </summary>
    void Update()
    {
        if(Time.timeScale <= 0){
            FixedUpdate();
        }
    }
    
	/// <summary>
	/// Defers to MouseCursor when one exists. Otherwise it projects the point to screen space,
	/// takes the offset to the mouse, maps screen up to world forward, normalizes it and rotates it
	/// by the camera's yaw. Example: a mouse 100 px straight above the point gives (0,0,1), which a
	/// 90° camera yaw turns into (1,0,0). A mouse exactly on the point normalizes to zero.
	/// </summary>
	public static Vector3 GetMouseAxisFromPoint(Vector3 p)
	{
        if(MouseCursor.instance != null){
            return MouseCursor.instance.GetAimVector();
        }
        Vector3 screenPos = PlayerGlobal.GetCamera().WorldToScreenPoint(p);
        Vector3 mousePos = Input.mousePosition;
 
        screenPos.z = 0;

        Vector3 offset = mousePos - screenPos;
 
        offset.z = offset.y;
        offset.y = 0;
        offset.Normalize();

        offset = Quaternion.Euler(0, PlayerGlobal.GetCamera().transform.rotation.eulerAngles.y, 0) * offset;
        return offset;
    }
    
    /// <summary>
    /// Returns the action's first binding that matches bindType and is not ignored.
    /// BindingSourceType.None accepts any type. It returns null when no binding qualifies or there
    /// is no instance, and an unknown id throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public static InControl.BindingSource GetKey(string id, InControl.BindingSourceType bindType)
    {
        if(instance != null){
            Button val = instance.buttonList[id];
            if(val != null){
                foreach(InControl.BindingSource i in val.action.Bindings){
                    if(bindType == InControl.BindingSourceType.None || i.BindingSourceType == bindType){
                        if(!instance.IgnoreBind(i)){
                            return i;
                        }
                    }
                }
            }
        }
        return null;
    }
    
    public static InControl.PlayerAction GetAction(string id)
    {
        return null;
    }
    
    public bool IgnoreBind(InControl.BindingSource b)
    {
        return (ignoreKeysList.Contains(b));
    }

    /// <summary>
    /// Like Held and TappedExcludeMouse, this reads flags set in the last sample. An unknown id
    /// throws KeyNotFoundException once initialised.
    /// </summary>
    public static bool Tapped(string id)
    {
        if(!instance || !instance.initialised) return false;
        return (instance.buttonList[id].tapped);
    }
    
    public static bool TappedExcludeMouse(string id)
    {
        if(!instance || !instance.initialised) return false;
        return (instance.buttonList[id].tappedExcludeMouse);
    }

    public static bool Held(string id)
    {
        if(!instance || !instance.initialised) return false;
        return (instance.buttonList[id].held);
    }
    
    /// <summary>
    /// Checks six fixed ids, so each must stay registered in buttonList.
    /// </summary>
    public static bool HeldAnyKey()
    {
        if(!instance || !instance.initialised) return false;
        return Held("Action") || Held("Shoot") || Held("Attack") || Held("Dodge") || Held("MenuOk") || Held("MenuBack");
    }

    /// <summary>
    /// A one-shot override. The next Axis call returns it and clears the flag. Axis3 and the Local
    /// variants never see it.
    /// </summary>
    static bool axisOverriden = false;
    static Vector2 axisOverride;
    public static void OverrideAxis(Vector2 newAxis)
    {
        axisOverride = newAxis;
        axisOverriden = true;
    }

    public static Vector2 Axis(bool rightAxis = false)
    {
        if(axisOverriden){
            axisOverriden = false;
            return axisOverride;
        }
        if(instance){
            if(rightAxis)
                return instance.axis2;
            return instance.axis;
        }
        return Vector2.zero;
    }
    
    
    /// <summary>
    /// Maps the 2D stick to the ground plane, with X staying X and Y becoming Z.
    /// </summary>
    public static Vector3 Axis3(bool rightAxis = false)
    {
        if(!instance){
            return Vector3.zero;
        }
        if(rightAxis)
            return new Vector3(instance.axis2.x, 0, instance.axis2.y);
        return new Vector3(instance.axis.x, 0, instance.axis.y);
    }
    
    
    /// <summary>
    /// Clamps the move input to length 1, then rotates it by the camera's yaw so that up on the
    /// stick means camera forward. Example: input (1,0,1) has length 1.414, normalizes to
    /// (0.707,0,0.707), and with a 90° yaw rotates to (0.707,0,-0.707). Without a camera it is
    /// returned unrotated.
    /// </summary>
    public static Vector3 LocalAxis3()
    {
        if(!instance){
            return Vector3.zero;
        }
        Vector3 inp = Axis3();
        if(inp.magnitude > 1)
            inp.Normalize();
        if(PlayerGlobal.GetCamera())
            inp = Quaternion.Euler ( 0, PlayerGlobal.GetCamera ().transform.rotation.eulerAngles.y, 0 ) * inp;
        return inp;
    }
    /// <summary>
    /// Same as LocalAxis3 but for the Aim axis.
    /// </summary>
    public static Vector3 LocalRightAxis3()
    {
        if(!instance){
            return Vector3.zero;
        }
        Vector3 inp = Axis3(true);
        if(inp.magnitude > 1)
            inp.Normalize();
        if(PlayerGlobal.GetCamera())
            inp = Quaternion.Euler ( 0, PlayerGlobal.GetCamera ().transform.rotation.eulerAngles.y, 0 ) * inp;
        return inp;
    }
    
    #region rebinding

    /// <summary>
    /// listeningForRebind is true while a listen is active. wasListening is the post-listen tick
    /// countdown FixedUpdate uses. listenButton is the Button being rebound, kept so StopListening
    /// can cancel its listen.
    /// </summary>
    bool listeningForRebind = false;
    int wasListening = 0;
    Button listenButton;
    bool sticksSwapped = false;
    /// <summary>
    /// Limits the listen to the one source type being edited and allows one binding of that type.
    /// Device means controllers, Mouse means mouse buttons, and every other type means keys.
    /// Duplicates across actions are allowed, so a menu bind swap can resolve them.
    /// </summary>
    public void ListenForRebind(string id, InControl.BindingSource oldBind, InControl.BindingSourceType bindType)
    {
        if(buttonList.ContainsKey(id)){
            actions.ListenOptions.IncludeControllers = false;
            actions.ListenOptions.IncludeKeys = false;
            actions.ListenOptions.IncludeMouseButtons = false;
            actions.ListenOptions.MaxAllowedBindingsPerType = 1;
            actions.ListenOptions.UnsetDuplicateBindingsOnSet = false;
            actions.ListenOptions.AllowDuplicateBindingsPerSet = true;
            
            if(bindType == InControl.BindingSourceType.DeviceBindingSource)
                actions.ListenOptions.IncludeControllers = true;
            else if(bindType == InControl.BindingSourceType.MouseBindingSource)
                actions.ListenOptions.IncludeMouseButtons = true;
            else
                actions.ListenOptions.IncludeKeys = true;
            
            Button val = buttonList[id];
            listenButton = val;
            
            if(val != null){
                val.action.ListenForBindingReplacing(oldBind);

                Debug.Log("Listen triggered");
                listeningForRebind = true;
                wasListening = 3;
                return;
            }
        }else{
            Debug.Log("Key: '" + id +"' not found");
        }
    }
    
    /// <summary>
    /// With value true, the Aim actions take the left stick and the Move actions take the right.
    /// False restores the defaults. ReplaceBinding only changes an action that holds the old
    /// binding, so applying the same state twice leaves bindings as they are.
    /// </summary>
    public void SwapSticks(bool value, bool saveBinds = true)
    {
        sticksSwapped = value;
        if(value){
            if(actions != null){
                actions.AimLeft.ReplaceBinding( new DeviceBindingSource( InputControlType.RightStickLeft ), new DeviceBindingSource( InputControlType.LeftStickLeft ) );
                actions.AimRight.ReplaceBinding( new DeviceBindingSource( InputControlType.RightStickRight ), new DeviceBindingSource( InputControlType.LeftStickRight ) );
                actions.AimUp.ReplaceBinding( new DeviceBindingSource( InputControlType.RightStickUp ), new DeviceBindingSource( InputControlType.LeftStickUp ) );
                actions.AimDown.ReplaceBinding( new DeviceBindingSource( InputControlType.RightStickDown ), new DeviceBindingSource( InputControlType.LeftStickDown ) );

                actions.Left.ReplaceBinding( new DeviceBindingSource( InputControlType.LeftStickLeft ), new DeviceBindingSource( InputControlType.RightStickLeft ) );
                actions.Right.ReplaceBinding( new DeviceBindingSource( InputControlType.LeftStickRight ), new DeviceBindingSource( InputControlType.RightStickRight ) );
                actions.Up.ReplaceBinding( new DeviceBindingSource( InputControlType.LeftStickUp ), new DeviceBindingSource( InputControlType.RightStickUp ) );
                actions.Down.ReplaceBinding( new DeviceBindingSource( InputControlType.LeftStickDown ), new DeviceBindingSource( InputControlType.RightStickDown ) );
            }
        }else{
            if(actions != null){
                actions.Left.ReplaceBinding( new DeviceBindingSource( InputControlType.RightStickLeft ), new DeviceBindingSource( InputControlType.LeftStickLeft ) );
                actions.Right.ReplaceBinding( new DeviceBindingSource( InputControlType.RightStickRight ), new DeviceBindingSource( InputControlType.LeftStickRight ) );
                actions.Up.ReplaceBinding( new DeviceBindingSource( InputControlType.RightStickUp ), new DeviceBindingSource( InputControlType.LeftStickUp ) );
                actions.Down.ReplaceBinding( new DeviceBindingSource( InputControlType.RightStickDown ), new DeviceBindingSource( InputControlType.LeftStickDown ) );

                actions.AimLeft.ReplaceBinding( new DeviceBindingSource( InputControlType.LeftStickLeft ), new DeviceBindingSource( InputControlType.RightStickLeft ) );
                actions.AimRight.ReplaceBinding( new DeviceBindingSource( InputControlType.LeftStickRight ), new DeviceBindingSource( InputControlType.RightStickRight ) );
                actions.AimUp.ReplaceBinding( new DeviceBindingSource( InputControlType.LeftStickUp ), new DeviceBindingSource( InputControlType.RightStickUp ) );
                actions.AimDown.ReplaceBinding( new DeviceBindingSource( InputControlType.LeftStickDown ), new DeviceBindingSource( InputControlType.RightStickDown ) );
            }
        }
        if(saveBinds)
            SaveBindings();
    }
    public bool IsSticksSwapped()
    {
        return sticksSwapped;
    }
    /// <summary>
    /// Has effect only during an active listen. The wasListening countdown keeps running, so the
    /// menu D-pad binds are still restored afterwards.
    /// </summary>
    public void StopListening(){
        if(listeningForRebind){
            listeningForRebind = false;
            if(listenButton != null){
                listenButton.action.StopListeningForBinding();
                listenButton = null;
                Debug.Log("Listen cancelled");
            }
        }
    }
    
    /// <summary>
    /// Serializes every action's bindings into one PlayerPrefs string, which LoadBindings reads
    /// back on the next Start. The stick-swap choice is not part of this string.
    /// </summary>
    public void SaveBindings()
    {
        if(actions != null){
            Debug.Log("Saving key binds!");
            string data = actions.Save();
            PlayerPrefs.SetString("Bindings", data);
        }
    }
    
    /// <summary>
    /// Only values saved under these keys change anything. Without them the defaults added in Start
    /// stay.
    /// </summary>
    private void LoadBindings()
    {
        if(PlayerPrefs.HasKey("Bindings"))
        {
            Debug.Log("GAMEPAD: Loaded saved bindings");
            string data = PlayerPrefs.GetString("Bindings");
            actions.Load(data);
        }
        if(PlayerPrefs.HasKey("SwapSticks")){
            if(PlayerPrefs.GetInt("SwapSticks") == 1){
                SwapSticks(true, false);
            }else{
                SwapSticks(false, false);
            }
        }
    }

    /// <summary>
    /// Restores the action set's default bindings through the static instance without saving them.
    /// </summary>
    public static void ResetBinds()
    {
       instance.actions.Reset();
    }

    #endregion
    
    
    /// <summary>
    /// Both accessors dereference instance without a check, so they need a live Buttons object.
    /// </summary>
    public static bool IsListeningForBind()
    {
        return instance.listeningForRebind;
    }
    public static bool WasListeningForBind()
    {
        return instance.wasListening > 0;
    }
    
    /// <summary>
    /// Pairs an action with the per-tick flags FixedUpdate writes and the static queries read.
    /// linkedBindId holds the id passed to AddButton.
    /// </summary>
    class Button{
        public string id;
        public InControl.PlayerAction action;
        public string linkedBindId;
        public bool held, tapped, tappedExcludeMouse;
        public Button(string id, InControl.PlayerAction action, string linkId = ""){
            this.id = id;
            this.action = action;
            held = tapped = false;
            linkedBindId = linkId;
            Debug.Log("Added button [" + id + "] - Bind: " + GetMainBinding());
        }

        /// <summary>
        /// Prefers the first non-ignored binding whose device style and class match the device last
        /// used, with keyboard and mouse counted as one. It falls back to the first binding's name,
        /// and returns "none" when the action has no bindings. It reads Buttons.instance, which
        /// Awake has set before Start builds the Buttons.
        /// </summary>
        public string GetMainBinding()
        {
            for(int i = 0; i < action.Bindings.Count; i++){
                if(action.Bindings[i].DeviceStyle == Buttons.instance.currentInputDeviceType && Buttons.SameDevice(action.Bindings[i].DeviceClass, Buttons.instance.currentInputDeviceClass) && !Buttons.instance.IgnoreBind(action.Bindings[i])){
                    return action.Bindings[i].Name;
                }
            }
            if(action.Bindings.Count > 0){
                return action.Bindings[0].Name;
            }
            return "none";
        }
    }
    
    Color lightColor = new Color(255f/255f, 63f/255, 140f/255, 1);
    /// <summary>
    /// Returns Unknown when no instance exists. Otherwise it returns the style recorded by the last
    /// FixedUpdate that saw a pressed Button.
    /// </summary>
    public static InControl.InputDeviceStyle GetDeviceType()
    {
        if(instance){
            return instance.currentInputDeviceType;
        }
        return InputDeviceStyle.Unknown;
    }
    
    public static InControl.InputDeviceClass GetDeviceClass()
    {
        if(instance){
            return instance.currentInputDeviceClass;
        }
        return InputDeviceClass.Unknown;
    }
}
