// Stand-in for CnControls' CnInputManager (virtual input of the touch controls): written from its callers in src/.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    /// <summary>
    /// Reads the virtual axes and buttons of the live touch controls. Each SimpleJoystick and
    /// SimpleButton registers itself in OnEnable and leaves in OnDisable; a name that no live
    /// control carries reads 0 / false.
    /// </summary>
    public static class CnInputManager
    {
        private static readonly List<SimpleJoystick> Joysticks = new List<SimpleJoystick>();
        private static readonly List<SimpleButton> Buttons = new List<SimpleButton>();

        internal static void Register(SimpleJoystick joystick)
        {
            if (!Joysticks.Contains(joystick)) Joysticks.Add(joystick);
        }

        internal static void Unregister(SimpleJoystick joystick)
        {
            Joysticks.Remove(joystick);
        }

        internal static void Register(SimpleButton button)
        {
            if (!Buttons.Contains(button)) Buttons.Add(button);
        }

        internal static void Unregister(SimpleButton button)
        {
            Buttons.Remove(button);
        }

        /// <summary>
        /// Forgets every registered control (the host calls it between tests).
        /// </summary>
        public static void ResetAll()
        {
            Joysticks.Clear();
            Buttons.Clear();
        }

        /// <summary>
        /// The value of the named axis, -1..1. When several sticks carry the name, the one pushed
        /// furthest wins.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float result = 0f;
            foreach (var joystick in Joysticks)
            {
                // A destroyed control equals null and no longer counts.
                if (joystick == null) continue;
                float value = joystick.GetAxisValue(axisName);
                if (Mathf.Abs(value) > Mathf.Abs(result)) result = value;
            }
            return result;
        }

        /// <summary>
        /// No smoothing here, so the raw value is the same as GetAxis.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        /// <summary>
        /// True while a button with this name is held (from the frame after the press).
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            foreach (var button in Buttons)
            {
                if (button == null || button.ButtonName != buttonName) continue;
                if (button.IsHeld) return true;
            }
            return false;
        }

        /// <summary>
        /// True during the frame after a button with this name was pressed.
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            foreach (var button in Buttons)
            {
                if (button == null || button.ButtonName != buttonName) continue;
                if (button.IsDownThisFrame) return true;
            }
            return false;
        }

        /// <summary>
        /// True during the frame after a button with this name was released.
        /// </summary>
        public static bool GetButtonUp(string buttonName)
        {
            foreach (var button in Buttons)
            {
                if (button == null || button.ButtonName != buttonName) continue;
                if (button.IsUpThisFrame) return true;
            }
            return false;
        }
    }
}
