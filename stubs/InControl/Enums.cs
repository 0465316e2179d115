// Stand-in for the InControl input plug-in: its enums (names as the game uses them, plus what the stand-in needs).
namespace InControl
{
    public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource }

    public enum BindingSourceRejectionType { None, DuplicateBindingOnAction, DuplicateBindingOnActionSet }

    public enum InputDeviceClass { Unknown, Controller, Keyboard, Mouse }

    public enum InputDeviceStyle
    {
        Unknown, Xbox360, XboxOne, XboxSeriesX, PlayStation2, PlayStation3, PlayStation4, PlayStation5, NintendoSwitch
    }

    public enum Mouse { None, LeftButton, RightButton, MiddleButton }

    /// <summary>
    /// Much shorter than InControl's Key enum, which also has generic modifiers, function keys and
    /// many more; bindings here can use only these.
    /// </summary>
    public enum Key
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
        LeftArrow, RightArrow, UpArrow, DownArrow,
        Space, Return, Escape, PadEnter, LeftShift
    }

    public enum InputControlType
    {
        None,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4,
        Back, Start, Menu, Options, TouchPadButton
    }
}
