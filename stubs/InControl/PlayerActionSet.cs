// Stand-in for the InControl input plug-in: a set of player actions, its listen options, and saving/loading the
// bindings as text ("Action Name=K:A,D:Action1;Other=M:LeftButton").
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public class BindingListenOptions
    {
        public bool IncludeControllers = true;
        public bool IncludeKeys = true;
        public bool IncludeMouseButtons = false;
        public uint MaxAllowedBindingsPerType = 0; // 0: no limit
        public bool AllowDuplicateBindingsPerSet = false;
        public bool UnsetDuplicateBindingsOnSet = false;

        // Called with each input found while listening; returning false drops it without a rejection.
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
        public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
    }

    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();

        protected PlayerActionSet()
        {
            Actions = actions.AsReadOnly();
            ListenOptions = new BindingListenOptions();
            InputManager.AttachPlayerActionSet(this);
        }

        public ReadOnlyCollection<PlayerAction> Actions { get; }
        public BindingListenOptions ListenOptions { get; set; }

        /// <summary>
        /// Duplicate names are accepted here, and Load binds only the first action with a given
        /// name; InControl's set refuses to add an action whose name it already holds.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction(name, this);
            actions.Add(action);
            return action;
        }

        /// <summary>
        /// The two-axis action is not kept in the set here, so neither Update nor Commit reaches
        /// it; InControl's set keeps a list of its two-axis actions and updates them every frame.
        /// </summary>
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
        }

        public string Save()
        {
            var entries = new List<string>();
            foreach (PlayerAction action in actions)
            {
                var texts = new List<string>();
                foreach (BindingSource binding in action.Bindings)
                    texts.Add(binding.Save());
                entries.Add(action.Name + "=" + string.Join(",", texts));
            }
            return string.Join(";", entries);
        }

        // Actions named in the data get exactly the bindings saved for them; others keep theirs.
        public void Load(string data)
        {
            if (string.IsNullOrEmpty(data))
                return;
            foreach (string entry in data.Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq < 0)
                    continue;
                string name = entry.Substring(0, eq);
                PlayerAction action = actions.Find(a => a.Name == name);
                if (action == null)
                    continue;
                action.ClearBindings();
                foreach (string text in entry.Substring(eq + 1).Split(',', StringSplitOptions.RemoveEmptyEntries))
                    action.AddBinding(BindingSource.Load(text));
            }
        }

        // Every action back to its default bindings.
        public void Reset()
        {
            foreach (PlayerAction action in actions)
                action.ResetBindings();
        }

        internal void Update()
        {
            for (int i = 0; i < actions.Count; i++)
            {
                if (actions[i].IsListeningForBinding)
                    actions[i].PollListening();
            }
        }

        internal void Commit()
        {
            foreach (PlayerAction action in actions)
                action.Commit();
        }
    }
}
