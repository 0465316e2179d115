// Stand-in for the InControl input plug-in: the device list, the active device and the once-a-frame update.
// Host side: AttachDevice/DetachDevice, Setup/Reset, and Update at the end of each frame (InControlManager's
// LateUpdate does it; calling it twice in a frame is harmless).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();
        static readonly HashSet<Key> lastKeys = new HashSet<Key>();
        static readonly bool[] lastMouse = new bool[3];
        static readonly Key[] allKeys = (Key[])Enum.GetValues(typeof(Key));

        public static ReadOnlyCollection<InputDevice> Devices = devices.AsReadOnly();

        public static event Action OnSetup;
        public static event Action OnReset;
        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;
        public static event Action<InputDevice> OnActiveDeviceChanged;

        public static InputDevice ActiveDevice { get; private set; }
        public static bool IsSetup { get; private set; }

        public static void Setup()
        {
            if (IsSetup)
                return;
            IsSetup = true;
            OnSetup?.Invoke();
        }

        // Raises OnReset, then forgets devices, action sets, input state and every subscriber (a clean start for tests).
        public static void Reset()
        {
            OnReset?.Invoke();
            devices.Clear();
            actionSets.Clear();
            lastKeys.Clear();
            Array.Clear(lastMouse, 0, lastMouse.Length);
            ActiveDevice = null;
            IsSetup = false;
            OnSetup = null;
            OnReset = null;
            OnDeviceAttached = null;
            OnDeviceDetached = null;
            OnActiveDeviceChanged = null;
        }

        public static void AttachDevice(InputDevice device)
        {
            if (devices.Contains(device))
                return;
            devices.Add(device);
            OnDeviceAttached?.Invoke(device);
            if (ActiveDevice == null)
                setActiveDevice(device);
        }

        public static void DetachDevice(InputDevice device)
        {
            if (!devices.Remove(device))
                return;
            OnDeviceDetached?.Invoke(device);
            if (ActiveDevice == device)
            {
                ActiveDevice = null;
                if (devices.Count > 0)
                    setActiveDevice(devices[0]);
            }
        }

        // Feeds listening actions the input pressed since the last update, makes a device that was used the
        // active one, then keeps the current state for the next "was pressed" / "has changed".
        public static void Update()
        {
            for (int i = 0; i < actionSets.Count; i++)
                actionSets[i].Update();

            foreach (InputDevice device in devices)
            {
                if (device != ActiveDevice && !device.Passive && wasUsed(device))
                {
                    setActiveDevice(device);
                    break;
                }
            }

            foreach (InputDevice device in devices)
                device.Commit();
            foreach (PlayerActionSet set in actionSets)
                set.Commit();
            lastKeys.Clear();
            foreach (Key key in allKeys)
            {
                if (key != Key.None && Input.GetKey(KeyBindingSource.ToKeyCode(key)))
                    lastKeys.Add(key);
            }
            for (int i = 0; i < lastMouse.Length; i++)
                lastMouse[i] = Input.GetMouseButton(i);
        }

        internal static void AttachPlayerActionSet(PlayerActionSet set)
        {
            actionSets.Add(set);
        }

        // The first key, mouse button or controller control pressed since the last update that the options allow.
        internal static BindingSource FindNewInput(BindingListenOptions options)
        {
            // Keys give single-key bindings as soon as one goes down; InControl's key listener can
            // record a combination of held keys.
            if (options.IncludeKeys)
            {
                foreach (Key key in allKeys)
                {
                    if (key != Key.None && !lastKeys.Contains(key) && Input.GetKey(KeyBindingSource.ToKeyCode(key)))
                        return new KeyBindingSource(key);
                }
            }
            if (options.IncludeMouseButtons)
            {
                foreach (Mouse button in new[] { Mouse.LeftButton, Mouse.RightButton, Mouse.MiddleButton })
                {
                    int index = MouseBindingSource.ButtonIndex(button);
                    if (!lastMouse[index] && Input.GetMouseButton(index))
                        return new MouseBindingSource(button);
                }
            }
            if (options.IncludeControllers)
            {
                foreach (InputDevice device in devices)
                {
                    foreach (InputControl control in device.Controls)
                    {
                        if (control.WasPressed)
                            return new DeviceBindingSource(control.Target);
                    }
                }
            }
            return null;
        }

        static bool wasUsed(InputDevice device)
        {
            foreach (InputControl control in device.Controls)
            {
                if (control.WasPressed)
                    return true;
            }
            return false;
        }

        static void setActiveDevice(InputDevice device)
        {
            ActiveDevice = device;
            OnActiveDeviceChanged?.Invoke(device);
        }
    }
}
