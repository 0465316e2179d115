// Stand-in for the InControl input plug-in: binding sources (keys, mouse buttons, device controls) with value equality.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public abstract class BindingSource
    {
        public abstract string Name { get; }
        public abstract string DeviceName { get; }
        public abstract InputDeviceClass DeviceClass { get; }
        public abstract InputDeviceStyle DeviceStyle { get; }
        public abstract BindingSourceType BindingSourceType { get; }

        // Current value 0..1, and the device it comes from (controller bindings only).
        internal abstract float GetValue(out InputDevice device);

        // Text form used by PlayerActionSet.Save/Load and for equality: "K:A+LeftShift", "M:LeftButton", "D:Action1".
        internal abstract string Save();

        /// <summary>
        /// Reads the text that Save writes and gives null for a wrong prefix or an unknown name;
        /// InControl's own bindings are saved and loaded as binary data through a writer and a
        /// reader instead.
        /// </summary>
        internal static BindingSource Load(string text)
        {
            if (text.Length < 3 || text[1] != ':')
                return null;
            string body = text.Substring(2);
            switch (text[0])
            {
                case 'K':
                    var keys = new List<Key>();
                    foreach (string part in body.Split('+'))
                    {
                        if (!Enum.TryParse(part, out Key key))
                            return null;
                        keys.Add(key);
                    }
                    return new KeyBindingSource(keys.ToArray());
                case 'M':
                    return Enum.TryParse(body, out Mouse button) ? new MouseBindingSource(button) : null;
                case 'D':
                    return Enum.TryParse(body, out InputControlType control) ? new DeviceBindingSource(control) : null;
            }
            return null;
        }

        public override bool Equals(object obj)
        {
            return obj is BindingSource other && other.Save() == Save();
        }

        public override int GetHashCode()
        {
            return Save().GetHashCode();
        }

        public static bool operator ==(BindingSource a, BindingSource b)
        {
            return a is null ? b is null : a.Equals(b);
        }

        public static bool operator !=(BindingSource a, BindingSource b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return Name;
        }

        // "LeftArrow" -> "Left Arrow".
        internal static string Spaced(string name)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
                    sb.Append(' ');
                sb.Append(name[i]);
            }
            return sb.ToString();
        }
    }

    public class KeyBindingSource : BindingSource
    {
        readonly Key[] keys;

        // All the keys must be held together (a single key, or a modifier combination).
        public KeyBindingSource(params Key[] keys)
        {
            this.keys = keys;
        }

        public override string Name => string.Join(" + ", Array.ConvertAll(keys, keyName));
        public override string DeviceName => "Keyboard";
        public override InputDeviceClass DeviceClass => InputDeviceClass.Keyboard;
        public override InputDeviceStyle DeviceStyle => InputDeviceStyle.Unknown;
        public override BindingSourceType BindingSourceType => BindingSourceType.KeyBindingSource;

        internal override float GetValue(out InputDevice device)
        {
            device = null;
            if (keys.Length == 0)
                return 0;
            foreach (Key key in keys)
            {
                if (!Input.GetKey(ToKeyCode(key)))
                    return 0;
            }
            return 1;
        }

        internal override string Save()
        {
            return "K:" + string.Join("+", keys);
        }

        internal static KeyCode ToKeyCode(Key key)
        {
            if (key >= Key.A && key <= Key.Z)
                return KeyCode.A + (key - Key.A);
            if (key >= Key.Key0 && key <= Key.Key9)
                return KeyCode.Alpha0 + (key - Key.Key0);
            switch (key)
            {
                case Key.LeftArrow: return KeyCode.LeftArrow;
                case Key.RightArrow: return KeyCode.RightArrow;
                case Key.UpArrow: return KeyCode.UpArrow;
                case Key.DownArrow: return KeyCode.DownArrow;
                case Key.Space: return KeyCode.Space;
                case Key.Return: return KeyCode.Return;
                case Key.Escape: return KeyCode.Escape;
                case Key.PadEnter: return KeyCode.KeypadEnter;
                case Key.LeftShift: return KeyCode.LeftShift;
            }
            return KeyCode.None;
        }

        static string keyName(Key key)
        {
            if (key >= Key.Key0 && key <= Key.Key9)
                return ((char)('0' + (key - Key.Key0))).ToString();
            return Spaced(key.ToString());
        }
    }

    public class MouseBindingSource : BindingSource
    {
        public readonly Mouse Control;

        public MouseBindingSource(Mouse mouseControl)
        {
            Control = mouseControl;
        }

        public override string Name => Control.ToString();
        public override string DeviceName => "Mouse";
        public override InputDeviceClass DeviceClass => InputDeviceClass.Mouse;
        public override InputDeviceStyle DeviceStyle => InputDeviceStyle.Unknown;
        public override BindingSourceType BindingSourceType => BindingSourceType.MouseBindingSource;

        internal override float GetValue(out InputDevice device)
        {
            device = null;
            return Control != Mouse.None && Input.GetMouseButton(ButtonIndex(Control)) ? 1 : 0;
        }

        internal override string Save()
        {
            return "M:" + Control;
        }

        // The engine's mouse button index: 0 left, 1 right, 2 middle.
        internal static int ButtonIndex(Mouse button)
        {
            return (int)button - 1;
        }
    }

    public class DeviceBindingSource : BindingSource
    {
        public readonly InputControlType Control;

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        // Names, device name and style follow the active device (the binding fits any controller).
        public override string Name => ControlName(Control, DeviceStyle);
        public override string DeviceName => InputManager.ActiveDevice != null ? InputManager.ActiveDevice.Name : "Controller";
        public override InputDeviceClass DeviceClass => InputDeviceClass.Controller;
        public override InputDeviceStyle DeviceStyle => InputManager.ActiveDevice != null ? InputManager.ActiveDevice.DeviceStyle : InputDeviceStyle.Unknown;
        public override BindingSourceType BindingSourceType => BindingSourceType.DeviceBindingSource;

        /// <summary>
        /// Takes the highest value over every attached device and reports that device; InControl's
        /// device binding reads only the one device it is given.
        /// </summary>
        internal override float GetValue(out InputDevice device)
        {
            device = null;
            float best = 0;
            foreach (InputDevice d in InputManager.Devices)
            {
                float v = d.GetControl(Control).Value;
                if (v > best)
                {
                    best = v;
                    device = d;
                }
            }
            return best;
        }

        internal override string Save()
        {
            return "D:" + Control;
        }

        // The label a controller of this style prints on the control.
        internal static string ControlName(InputControlType control, InputDeviceStyle style)
        {
            bool ps = style >= InputDeviceStyle.PlayStation2 && style <= InputDeviceStyle.PlayStation5;
            bool nintendo = style == InputDeviceStyle.NintendoSwitch;
            switch (control)
            {
                case InputControlType.Action1: return ps ? "Cross" : "A";
                case InputControlType.Action2: return ps ? "Circle" : "B";
                case InputControlType.Action3: return ps ? "Square" : "X";
                case InputControlType.Action4: return ps ? "Triangle" : "Y";
                case InputControlType.LeftBumper: return ps ? "L1" : nintendo ? "L" : "Left Bumper";
                case InputControlType.RightBumper: return ps ? "R1" : nintendo ? "R" : "Right Bumper";
                case InputControlType.LeftTrigger:
                case InputControlType.RightTrigger:
                case InputControlType.DPadUp:
                case InputControlType.DPadDown:
                case InputControlType.DPadLeft:
                case InputControlType.DPadRight:
                    return Spaced(control.ToString());
                case InputControlType.TouchPadButton: return "TouchPad Button";
            }
            return control.ToString();
        }
    }
}
