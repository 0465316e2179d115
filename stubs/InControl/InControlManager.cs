// Stand-in for the InControl input plug-in: the scene component that sets the input up and updates it each frame.
using UnityEngine;

namespace InControl
{
    public class InControlManager : MonoBehaviour
    {
        // Whether controllers are read through an external XInput library (no effect here).
        public static bool useXInputExternal = true;

        void OnEnable()
        {
            InputManager.Setup();
        }

        void LateUpdate()
        {
            InputManager.Update();
        }
    }
}
