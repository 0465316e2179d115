// Stand-in for the InControl input plug-in: one- and two-axis controls. Values are read live; "was pressed" and
// "has changed" compare with the state kept at the last InputManager.Update (called once a frame, at its end).
namespace InControl
{
    public abstract class OneAxisInputControl
    {
        public const float PressThreshold = 0.5f;

        float lastValue;

        public abstract float Value { get; }

        public bool IsPressed => Value > PressThreshold;
        public bool WasPressed => IsPressed && lastValue <= PressThreshold;
        public bool HasChanged => Value != lastValue;

        internal void Commit()
        {
            lastValue = Value;
        }

        public static implicit operator float(OneAxisInputControl instance)
        {
            return instance.Value;
        }
    }

    // A device's control; the host sets its state with SetValue (or InputDevice.SetControl).
    public class InputControl : OneAxisInputControl
    {
        float value;

        public InputControl(InputControlType target)
        {
            Target = target;
        }

        public InputControlType Target { get; }

        public override float Value => value;

        public void SetValue(float newValue)
        {
            value = newValue;
        }
    }

    // X and Y from four one-axis parts: positive minus negative.
    public class TwoAxisInputControl
    {
        readonly OneAxisInputControl left, right, down, up;

        internal TwoAxisInputControl(OneAxisInputControl left, OneAxisInputControl right, OneAxisInputControl down, OneAxisInputControl up)
        {
            this.left = left;
            this.right = right;
            this.down = down;
            this.up = up;
        }

        public float X => right.Value - left.Value;
        public float Y => up.Value - down.Value;
        public bool HasChanged => left.HasChanged || right.HasChanged || down.HasChanged || up.HasChanged;

        // Host side, for a device's stick or D-pad: sets the four directions from x and y (-1..1).
        public void Set(float x, float y)
        {
            setPart(left, x < 0 ? -x : 0);
            setPart(right, x > 0 ? x : 0);
            setPart(down, y < 0 ? -y : 0);
            setPart(up, y > 0 ? y : 0);
        }

        static void setPart(OneAxisInputControl part, float value)
        {
            if (part is InputControl control)
                control.SetValue(value);
        }
    }

    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
            : base(negativeX, positiveX, negativeY, positiveY)
        {
        }
    }
}
