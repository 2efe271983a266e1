using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Input of the four controllers, this frame and the one before. The keyboard counts as
/// controller 0: arrows for the stick and pad, Space or Enter for A, Backspace for B, X and Y
/// for X and Y, Escape for Start and Back.
/// </summary>
public static class ControlManager
{
    /// <summary>
    /// The controller that drives the menus and the player; -1 until one is picked.
    /// </summary>
    public static int ActiveMenuIndex = -1;

    static KeyboardState m_keys, m_prevKeys;
    static GamePadState[] m_pads = new GamePadState[4], m_prevPads = new GamePadState[4];

    static readonly Dictionary<Buttons, Keys[]> m_keyButtons = new Dictionary<Buttons, Keys[]>
    {
        { Buttons.A, new[] { Keys.Space, Keys.Enter } },
        { Buttons.B, new[] { Keys.Back } },
        { Buttons.X, new[] { Keys.X } },
        { Buttons.Y, new[] { Keys.Y } },
        { Buttons.Start, new[] { Keys.Escape } },
        { Buttons.Back, new[] { Keys.Escape } },
        { Buttons.DPadUp, new[] { Keys.Up } },
        { Buttons.DPadDown, new[] { Keys.Down } },
        { Buttons.DPadLeft, new[] { Keys.Left } },
        { Buttons.DPadRight, new[] { Keys.Right } },
        { Buttons.LeftThumbstickUp, new[] { Keys.Up } },
        { Buttons.LeftThumbstickDown, new[] { Keys.Down } },
        { Buttons.LeftThumbstickLeft, new[] { Keys.Left } },
        { Buttons.LeftThumbstickRight, new[] { Keys.Right } },
    };

    public static void Update(KeyboardState keys, GamePadState[] pads)
    {
        m_prevKeys = m_keys;
        m_prevPads = m_pads;
        m_keys = keys;
        m_pads = pads;
    }

    public static PlayerIndex GetPlayerIndex(int index)
    {
        return (PlayerIndex)index;
    }

    /// <summary>
    /// The controller that pressed any button or key this frame, or -1.
    /// </summary>
    public static int DetectInput()
    {
        if (m_keys.GetPressedKeys().Any(key => m_prevKeys.IsKeyUp(key)))
        {
            return 0;
        }
        for (int i = 0; i < m_pads.Length; i++)
        {
            if (Enum.GetValues<Buttons>().Any(button => PressedButton(i, button)))
            {
                return i;
            }
        }
        return -1;
    }

    static bool IsDown(int index, Buttons button, KeyboardState keys, GamePadState[] pads)
    {
        if (index < 0 || index >= pads.Length)
        {
            return false;
        }
        Keys[] mapped;
        return pads[index].IsButtonDown(button)
            || (index == 0 && m_keyButtons.TryGetValue(button, out mapped) && mapped.Any(keys.IsKeyDown));
    }

    public static bool HoldingButton(int index, Buttons button)
    {
        return IsDown(index, button, m_keys, m_pads);
    }

    /// <summary>
    /// Down this frame and up the frame before.
    /// </summary>
    public static bool PressedButton(int index, Buttons button)
    {
        return HoldingButton(index, button) && !IsDown(index, button, m_prevKeys, m_prevPads);
    }

    public static bool PressedActivate(int index)
    {
        return PressedButton(index, Buttons.A);
    }

    public static bool PressedStart(int index)
    {
        return PressedButton(index, Buttons.Start);
    }

    public static bool PressedBackButton(int index)
    {
        return PressedButton(index, Buttons.Back);
    }

    public static bool PressedUp(int index)
    {
        return PressedButton(index, Buttons.DPadUp) || PressedButton(index, Buttons.LeftThumbstickUp);
    }

    public static bool PressedDown(int index)
    {
        return PressedButton(index, Buttons.DPadDown) || PressedButton(index, Buttons.LeftThumbstickDown);
    }

    public static int HoldingLeft(int index)
    {
        return HoldingButton(index, Buttons.DPadLeft) || HoldingButton(index, Buttons.LeftThumbstickLeft) ? 1 : 0;
    }

    public static int HoldingRight(int index)
    {
        return HoldingButton(index, Buttons.DPadRight) || HoldingButton(index, Buttons.LeftThumbstickRight) ? 1 : 0;
    }

    public static bool KeyHeld(Keys key)
    {
        return m_keys.IsKeyDown(key);
    }
}
