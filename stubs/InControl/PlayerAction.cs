// Stand-in for the InControl input plug-in: a named action fed by key, mouse and controller bindings, with default
// bindings to reset to and listening for a new binding (the next input pressed, see InputManager.Update).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public class PlayerAction : OneAxisInputControl
    {
        readonly List<BindingSource> defaultBindings = new List<BindingSource>();
        readonly List<BindingSource> bindings = new List<BindingSource>();
        BindingSource replacing;

        // Class and style of the device behind the binding that fired last.
        public InputDeviceClass LastDeviceClass = InputDeviceClass.Unknown;
        public InputDeviceStyle LastDeviceStyle = InputDeviceStyle.Unknown;

        /// <summary>
        /// Internal here, so only code in this assembly can create actions; InControl's
        /// PlayerAction constructor is public.
        /// </summary>
        internal PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
            Bindings = bindings.AsReadOnly();
        }

        public string Name { get; }
        public PlayerActionSet Owner { get; }
        public ReadOnlyCollection<BindingSource> Bindings { get; }
        public InputDevice ActiveDevice { get; private set; }
        public bool IsListeningForBinding { get; private set; }

        // The strongest binding's value; that binding becomes the one that fired last.
        public override float Value
        {
            // Recomputed from the bindings on every read, and each read can change
            // LastDeviceClass, LastDeviceStyle and ActiveDevice; InControl works the value out
            // once per update, and reading it changes nothing.
            get
            {
                float best = 0;
                BindingSource source = null;
                InputDevice from = null;
                foreach (BindingSource binding in bindings)
                {
                    float v = binding.GetValue(out InputDevice device);
                    if (v > best)
                    {
                        best = v;
                        source = binding;
                        from = device;
                    }
                }
                if (source != null)
                {
                    LastDeviceClass = from != null ? from.DeviceClass : source.DeviceClass;
                    LastDeviceStyle = from != null ? from.DeviceStyle : source.DeviceStyle;
                    if (from != null)
                        ActiveDevice = from;
                }
                return best;
            }
        }

        public void AddDefaultBinding(params Key[] keys)
        {
            AddDefaultBinding(new KeyBindingSource(keys));
        }

        public void AddDefaultBinding(Mouse control)
        {
            AddDefaultBinding(new MouseBindingSource(control));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            AddDefaultBinding(new DeviceBindingSource(control));
        }

        public void AddDefaultBinding(BindingSource binding)
        {
            if (!defaultBindings.Contains(binding))
                defaultBindings.Add(binding);
            AddBinding(binding);
        }

        public bool AddBinding(BindingSource binding)
        {
            if (binding == null || bindings.Contains(binding))
                return false;
            bindings.Add(binding);
            return true;
        }

        public bool ReplaceBinding(BindingSource findBinding, BindingSource withBinding)
        {
            int index = bindings.IndexOf(findBinding);
            if (index < 0 || withBinding == null)
                return false;
            if (bindings.Contains(withBinding))
                bindings.RemoveAt(index);
            else
                bindings[index] = withBinding;
            return true;
        }

        public bool HasBinding(BindingSource binding)
        {
            return bindings.Contains(binding);
        }

        public void ClearBindings()
        {
            bindings.Clear();
        }

        /// <summary>
        /// Internal here, so only code in this assembly can reset an action; InControl's
        /// PlayerAction.ResetBindings is public.
        /// </summary>
        internal void ResetBindings()
        {
            StopListeningForBinding();
            bindings.Clear();
            bindings.AddRange(defaultBindings);
        }

        // The next input pressed (as the set's ListenOptions allow) replaces the given binding, or is added if null.
        public void ListenForBindingReplacing(BindingSource binding)
        {
            foreach (PlayerAction action in Owner.Actions)
                action.StopListeningForBinding();
            replacing = binding;
            IsListeningForBinding = true;
        }

        public void StopListeningForBinding()
        {
            IsListeningForBinding = false;
            replacing = null;
        }

        internal void PollListening()
        {
            BindingListenOptions options = Owner.ListenOptions;
            BindingSource found = InputManager.FindNewInput(options);
            if (found == null)
                return;
            if (options.OnBindingFound != null && !options.OnBindingFound(this, found))
                return;

            BindingSource target = replacing;
            StopListeningForBinding();
            var rejection = BindingSourceRejectionType.None;
            if (found != target && bindings.Contains(found))
                rejection = BindingSourceRejectionType.DuplicateBindingOnAction;
            else if (!options.AllowDuplicateBindingsPerSet)
            {
                foreach (PlayerAction other in Owner.Actions)
                {
                    if (other != this && other.HasBinding(found))
                    {
                        if (options.UnsetDuplicateBindingsOnSet)
                            other.bindings.Remove(found);
                        else
                            rejection = BindingSourceRejectionType.DuplicateBindingOnActionSet;
                    }
                }
            }
            if (rejection != BindingSourceRejectionType.None)
            {
                options.OnBindingRejected?.Invoke(this, found, rejection);
                return;
            }

            int index = target != null ? bindings.IndexOf(target) : -1;
            if (index >= 0)
                bindings[index] = found;
            else
            {
                if (options.MaxAllowedBindingsPerType > 0)
                {
                    while (countOfType(found.BindingSourceType) >= options.MaxAllowedBindingsPerType)
                        bindings.Remove(bindings.Find(b => b.BindingSourceType == found.BindingSourceType));
                }
                bindings.Add(found);
            }
            options.OnBindingAdded?.Invoke(this, found);
        }

        int countOfType(BindingSourceType type)
        {
            return bindings.FindAll(b => b.BindingSourceType == type).Count;
        }
    }
}
