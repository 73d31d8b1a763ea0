// Stand-in for the Unity engine: the Input System's gamepads; empty unless the host or a test adds one.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        public float value;
        public float ReadValue() => value;
    }

    public class Vector2Control
    {
        public Vector2 value;
        public Vector2 ReadValue() => value;
    }

    public class Gamepad
    {
        /// <summary>
        /// Unity fills Gamepad.all with connected devices and exposes it read-only; here it is a
        /// plain list that starts empty until something adds a gamepad.
        /// </summary>
        public static readonly List<Gamepad> all = new List<Gamepad>();

        public ButtonControl buttonEast = new ButtonControl(), buttonNorth = new ButtonControl(), buttonSouth = new ButtonControl(), buttonWest = new ButtonControl();
        public ButtonControl leftShoulder = new ButtonControl(), leftTrigger = new ButtonControl(), leftStickButton = new ButtonControl();
        public ButtonControl rightShoulder = new ButtonControl(), rightTrigger = new ButtonControl(), rightStickButton = new ButtonControl();
        public ButtonControl startButton = new ButtonControl(), selectButton = new ButtonControl();
        public Vector2Control dpad = new Vector2Control(), leftStick = new Vector2Control(), rightStick = new Vector2Control();
    }
}
