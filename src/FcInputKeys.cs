/*
 * Holds one player's key bindings and fills them from a gamepad or keyboard preset: index 0
 * selects one preset, and any other value selects the second. Lookups by InputKey go through a
 * cached array in the fixed order up, down, left, right, a, b, turboA, turboB, select, start.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FcInputKeys
{
    public KeyCode up;
    public KeyCode down;
    public KeyCode left;
    public KeyCode right;
    public KeyCode a;
    public KeyCode b;
    public KeyCode turboA;
    public KeyCode turboB;
    public KeyCode select;
    public KeyCode start;

    public string axisX;
    public string axisY;

    int turboSpeed = 30;

    KeyCode[] allKeys = new KeyCode[0];

    /// <summary>
    /// Gamepad presets set only the buttons and stick axis names. The four direction keys keep
    /// their earlier values, because direction comes from the axes.
    /// </summary>
    public void FillKeyWithJoystick(int joystick)
    {
        if (joystick == 0)
        {
            a = Joystick1Config.a;
            b = Joystick1Config.b;
            turboA = Joystick1Config.x;
            turboB = Joystick1Config.y;
            select = Joystick1Config.back;
            start = Joystick1Config.start;

            axisX = Joystick1Config.lStickXAxis;
            axisY = Joystick1Config.lStickYAxis;
        }
        else
        {
            a = Joystick2Config.a;
            b = Joystick2Config.b;
            turboA = Joystick2Config.x;
            turboB = Joystick2Config.y;
            select = Joystick2Config.back;
            start = Joystick2Config.start;

            axisX = Joystick2Config.lStickXAxis;
            axisY = Joystick2Config.lStickYAxis;
        }
    }

    /// <summary>
    /// Keyboard presets clear both axis names, so direction comes only from the keys.
    /// </summary>
    public void FillKeyWithKeyboard(int joystick)
    {
        if (joystick == 0)
        {
            up = KeyCode.W;
            down = KeyCode.S;
            left = KeyCode.A;
            right = KeyCode.D;
            a = KeyCode.J;
            b = KeyCode.K;
            turboA = KeyCode.U;
            turboB = KeyCode.I;
            select = KeyCode.V;
            start = KeyCode.B;

            axisX = string.Empty;
            axisY = string.Empty;
        }
        else
        {
            up = KeyCode.UpArrow;
            down = KeyCode.DownArrow;
            left = KeyCode.LeftArrow;
            right = KeyCode.RightArrow;
            a = KeyCode.Keypad1;
            b = KeyCode.Keypad2;
            turboA = KeyCode.Keypad4;
            turboB = KeyCode.Keypad5;
            select = KeyCode.KeypadPeriod;
            start = KeyCode.KeypadEnter;

            axisX = string.Empty;
            axisY = string.Empty;
        }
    }

    public List<KeyCode> GetAllKeys()
    {
        // The array is built on the first call, and a later Fill call does not change what this
        // returns.
        if (allKeys == null || allKeys.Length == 0)
        {
            allKeys = new KeyCode[] { up, down, left, right, a, b, turboA, turboB, select, start };
        }
        // Returns a new list, so callers can change it without touching the cache.
        var list = new List<KeyCode>();
        list.AddRange(allKeys);
        return list;
    }

    public KeyCode GetKey(InputKey key)
    {
        // Rebuilds the cache when it is empty or when its start slot, index 9, is KeyCode.None.
        // Otherwise the earlier values stay, even after a Fill call.
        if (allKeys.Length == 0 || allKeys[9] == KeyCode.None)
        {
            allKeys = new KeyCode[] { up, down, left, right, a, b, turboA, turboB, select, start };
        }
        if (key == InputKey.None)
        {
            return KeyCode.None;
        }
        // InputKey values start at 1 for the first slot, so a value of 5 reads index 4, the a key.
        return allKeys[(int)key - 1];
    }
}
