// Stand-in for the engine's Animator: no state machine; it keeps the parameters (declared as the game sets them)
// and the state last played, so both can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class Animator : Behaviour
    {
        private List<AnimatorControllerParameter> declared = new List<AnimatorControllerParameter>();
        private Dictionary<string, float> values = new Dictionary<string, float>();

        public float speed { get; set; } = 1f;
        public AnimatorControllerParameter[] parameters => declared.ToArray();

        // Host side: the state last started by Play, its layer and normalized time (-Infinity: unspecified).
        public string CurrentState { get; private set; }
        public int CurrentStateLayer { get; private set; }
        public float CurrentStateTime { get; private set; }

        private void AddParameter(string name, AnimatorControllerParameterType type)
        {
            if (find(name) != null) return;
            declared.Add(new AnimatorControllerParameter { name = name, type = type });
        }

        private AnimatorControllerParameter find(string name)
        {
            foreach (AnimatorControllerParameter p in declared)
                if (p.name == name) return p;
            return null;
        }

        private void set(string name, float value, AnimatorControllerParameterType type)
        {
            if (find(name) == null) AddParameter(name, type);
            values = new Dictionary<string, float>(values) { [name] = value }; // copied: clones share it until written
        }

        private float get(string name) => values.TryGetValue(name, out float v) ? v : 0f;

        public void SetBool(string name, bool value) => set(name, value ? 1f : 0f, AnimatorControllerParameterType.Bool);
        public bool GetBool(string name) => get(name) != 0f;
        public void SetFloat(string name, float value) => set(name, value, AnimatorControllerParameterType.Float);
        public float GetFloat(string name) => get(name);
        public void SetInteger(string name, int value) => set(name, value, AnimatorControllerParameterType.Int);
        public void SetTrigger(string name) => set(name, 1f, AnimatorControllerParameterType.Trigger);
        // Host side: a trigger stays set (nothing consumes it here).
        public bool IsTriggerSet(string name) => GetBool(name);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CurrentState = stateName;
            CurrentStateLayer = layer;
            CurrentStateTime = normalizedTime;
        }
    }
}
