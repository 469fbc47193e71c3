// Stand-in for CnControls' CnInputManager (the on-screen joystick/button package): with no on-screen
// control registered, as here, it reads Unity's Input, which the host sets.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
        public static bool GetButtonDown(string buttonName) { return Input.GetButtonDown(buttonName); }
    }
}
