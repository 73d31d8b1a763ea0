/*
 * Turns the keyboard and every connected gamepad into hold counters and first-press flags for
 * twelve action slots and four directions. Keyboard C, Z and X feed slots 1, 2 and 3, while each
 * gamepad button feeds the slot stored for it in xDirect. The counters count calls to KeyInput,
 * not time, so calling it once per frame makes them frame counts.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputScript : MonoBehaviour
{
    /// <summary>
    /// xDirect[b] is the slot fed by gamepad button b, where b follows the check order in KeyInput:
    /// 0 east, 1 north, 2 south, 3 west, through 11 select.
    /// </summary>
    public bool[] keyDown = new bool[12];
    public int[] key = new int[12];
    public int[] xDirect = new int[12];

    public bool upKeyDown;

    public bool leftKeyDown;

    public bool rightKeyDown;

    public bool downKeyDown;

    public int upKey;

    public int leftKey;

    public int rightKey;

    public int downKey;

    public int time;

    public void KeyInput()
    {
        bool[] k = new bool[12];

        k[1] = Input.GetKey(KeyCode.C);
        k[2] = Input.GetKey(KeyCode.Z);
        k[3] = Input.GetKey(KeyCode.X);

        for (int j = 0; j < Gamepad.all.Count; j++){
            for (int i = 0; i < k.Length; i++){
                // A slot already held is skipped; the later slots are still checked for this pad.
                if (k[i]){ continue; }
                // Each slot is set by the first held button mapped to it; every slot is checked.
                if (Gamepad.all[j].buttonEast.ReadValue() > 0.5 && xDirect[0] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].buttonNorth.ReadValue() > 0.5 && xDirect[1] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].buttonSouth.ReadValue() > 0.5 && xDirect[2] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].buttonWest.ReadValue() > 0.5 && xDirect[3] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].leftShoulder.ReadValue() > 0.5 && xDirect[4] == i){ k[i] = true; continue; }
                // Triggers report analog values, so they count as held only once pressed past
                // halfway.
                if (Gamepad.all[j].leftTrigger.ReadValue() > 0.5 && xDirect[5] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].leftStickButton.ReadValue() > 0.5 && xDirect[6] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].rightShoulder.ReadValue() > 0.5 && xDirect[7] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].rightTrigger.ReadValue() > 0.5 && xDirect[8] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].rightStickButton.ReadValue() > 0.5 && xDirect[9] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].startButton.ReadValue() > 0.5 && xDirect[10] == i){ k[i] = true; continue; }
                if (Gamepad.all[j].selectButton.ReadValue() > 0.5 && xDirect[11] == i){ k[i] = true; continue; }
            }
        }
        for (int i = 0; i < key.Length; i++)
        {
            // A slot held for three calls reads 1, 2, 3 and drops to 0 on the first call without a
            // press; keyDown is true only on the call that reads 1.
            key[i] = k[i] ? key[i] + 1 : 0;
            key[i] = Mathf.Clamp(key[i], 0, 1024);
            keyDown[i] = key[i] == 1;
        }
        bool U = Input.GetKey(KeyCode.UpArrow);
        bool L = Input.GetKey(KeyCode.LeftArrow);
        bool R = Input.GetKey(KeyCode.RightArrow);
        bool D = Input.GetKey(KeyCode.DownArrow);
        for (int j = 0; j < Gamepad.all.Count; j++)
        {
            // Each direction is set by the d-pad or either stick past 0.5 on any pad, if no arrow
            // key set it already; a diagonal stick at (0.7, 0.7) sets both U and R.
            if (!U) { if (Gamepad.all[j].dpad.ReadValue().y > 0.5) { U = true; } else if (Gamepad.all[j].leftStick.ReadValue().y > 0.5) { U = true; } else if (Gamepad.all[j].rightStick.ReadValue().y > 0.5) { U = true; } }
            if (!L) { if (Gamepad.all[j].dpad.ReadValue().x < -0.5) { L = true; } else if (Gamepad.all[j].leftStick.ReadValue().x < -0.5) { L = true; } else if (Gamepad.all[j].rightStick.ReadValue().x < -0.5) { L = true; } }
            if (!R) { if (Gamepad.all[j].dpad.ReadValue().x > 0.5) { R = true; } else if (Gamepad.all[j].leftStick.ReadValue().x > 0.5) { R = true; } else if (Gamepad.all[j].rightStick.ReadValue().x > 0.5) { R = true; } }
            if (!D) { if (Gamepad.all[j].dpad.ReadValue().y < -0.5) { D = true; } else if (Gamepad.all[j].leftStick.ReadValue().y < -0.5) { D = true; } else if (Gamepad.all[j].rightStick.ReadValue().y < -0.5) { D = true; } }
        }

        upKey = U ? upKey + 1 : 0;
        leftKey = L ? leftKey + 1 : 0;
        rightKey = R ? rightKey + 1 : 0;
        downKey = D ? downKey + 1 : 0;
        // GetKeyDown catches a press the counter misses: if the stick has held up for several
        // calls, pressing the arrow key still gives one call with upKeyDown true.
        upKeyDown = Input.GetKeyDown(KeyCode.UpArrow) || upKey == 1;
        leftKeyDown = Input.GetKeyDown(KeyCode.LeftArrow) || leftKey == 1;
        rightKeyDown = Input.GetKeyDown(KeyCode.RightArrow) || rightKey == 1;
        downKeyDown = Input.GetKeyDown(KeyCode.DownArrow) || downKey == 1;
        // Clamping comes after the down flags, so a long hold goes 1024, 1025, back to 1024, never
        // overflows and never matches 1 again.
        upKey = Mathf.Clamp(upKey, 0, 1024);
        leftKey = Mathf.Clamp(leftKey, 0, 1024);
        rightKey = Mathf.Clamp(rightKey, 0, 1024);
        downKey = Mathf.Clamp(downKey, 0, 1024);
    }
}
