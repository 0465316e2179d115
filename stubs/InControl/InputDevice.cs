// Stand-in for the InControl input plug-in: a controller. The host creates one, attaches it with
// InputManager.AttachDevice and sets its controls; the vibration last given is kept for reading.
using System;
using System.Collections.Generic;

namespace InControl
{
    public class InputDevice
    {
        readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

        public bool Passive;

        public InputDevice(string name, InputDeviceStyle style = InputDeviceStyle.Unknown, InputDeviceClass deviceClass = InputDeviceClass.Controller)
        {
            Name = name;
            DeviceStyle = style;
            DeviceClass = deviceClass;
            // Makes a control for every InputControlType, so GetControl always finds one here; an
            // InControl device holds only the controls it adds and gives a null control for the
            // others.
            foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
                controls[type] = new InputControl(type);
            LeftStick = stick(InputControlType.LeftStickLeft, InputControlType.LeftStickRight, InputControlType.LeftStickDown, InputControlType.LeftStickUp);
            RightStick = stick(InputControlType.RightStickLeft, InputControlType.RightStickRight, InputControlType.RightStickDown, InputControlType.RightStickUp);
            DPad = stick(InputControlType.DPadLeft, InputControlType.DPadRight, InputControlType.DPadDown, InputControlType.DPadUp);
        }

        public string Name { get; }
        public InputDeviceClass DeviceClass { get; }
        public InputDeviceStyle DeviceStyle { get; }

        public TwoAxisInputControl LeftStick { get; }
        public TwoAxisInputControl RightStick { get; }
        public TwoAxisInputControl DPad { get; }
        public InputControl LeftTrigger => controls[InputControlType.LeftTrigger];
        public InputControl RightTrigger => controls[InputControlType.RightTrigger];

        // Motor speeds last given to the device.
        public float LeftMotor { get; private set; }
        public float RightMotor { get; private set; }

        public InputControl GetControl(InputControlType control)
        {
            return controls[control];
        }

        // Host side: sets a control's state (buttons 0 or 1, stick directions and triggers 0..1).
        public void SetControl(InputControlType control, float value)
        {
            controls[control].SetValue(value);
        }

        // Any button (not a stick direction) went down since the last InputManager.Update.
        public bool AnyButtonWasPressed
        {
            get
            {
                foreach (InputControl control in controls.Values)
                {
                    if (isButton(control.Target) && control.WasPressed)
                        return true;
                }
                return false;
            }
        }

        public virtual void Vibrate(float leftMotor, float rightMotor)
        {
            LeftMotor = leftMotor;
            RightMotor = rightMotor;
        }

        public void Vibrate(float intensity)
        {
            Vibrate(intensity, intensity);
        }

        public void StopVibration()
        {
            Vibrate(0, 0);
        }

        public virtual void SetLightColor(float red, float green, float blue)
        {
        }

        public override string ToString()
        {
            return Name;
        }

        internal IEnumerable<InputControl> Controls => controls.Values;

        internal void Commit()
        {
            foreach (InputControl control in controls.Values)
                control.Commit();
        }

        static bool isButton(InputControlType type)
        {
            return type != InputControlType.None && (type < InputControlType.LeftStickUp || type > InputControlType.RightStickRight);
        }

        TwoAxisInputControl stick(InputControlType left, InputControlType right, InputControlType down, InputControlType up)
        {
            return new TwoAxisInputControl(controls[left], controls[right], controls[down], controls[up]);
        }
    }
}
