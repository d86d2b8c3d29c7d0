// Stands in for the Ultimate Joystick asset, the on-screen touch joystick, which no registry serves:
// the host holds a named joystick at (h, v) and lets it go.
using System.Collections.Generic;

/// <summary>
/// Named touch joysticks; an untouched one reads 0 on both axes and a false state.
/// </summary>
public static class UltimateJoystick
{
    private static readonly Dictionary<string, float[]> held = new Dictionary<string, float[]>();

    public static float GetHorizontalAxis(string joystickName)
    {
        return held.TryGetValue(joystickName, out float[] axes) ? axes[0] : 0f;
    }

    public static float GetVerticalAxis(string joystickName)
    {
        return held.TryGetValue(joystickName, out float[] axes) ? axes[1] : 0f;
    }

    public static bool GetJoystickState(string joystickName) => held.ContainsKey(joystickName);

    /// <summary>
    /// For the host: a finger holds the joystick at (h, v), each from -1 to 1.
    /// </summary>
    public static void Hold(string joystickName, float h, float v) => held[joystickName] = new[] { h, v };

    /// <summary>
    /// For the host: the finger lets go.
    /// </summary>
    public static void Release(string joystickName) => held.Remove(joystickName);
}
