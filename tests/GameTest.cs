using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does, through its scenes and typed commands, from no saves.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Scenes.Register();
        PlayerPrefs.DeleteAll();
        UltimateJoystick.Release("Movement");
        Host.Played.Clear();
    }

    protected static PlayerMovement Player => Program.Find<PlayerMovement>();
    protected static LevelManager Manager => Program.Find<LevelManager>();
    protected static DeathMenu Menu => Program.Find<DeathMenu>();
    protected static Vector3 Robot => Player.transform.position;

    /// <summary>
    /// Types the commands and gives the screen lines that they printed.
    /// </summary>
    protected static string Do(params string[] commands)
    {
        return string.Join("\n", commands.Select(Program.Do));
    }

    /// <summary>
    /// Loads the level and lets the first second pass, so that the robot stands at (0, 1, 2) and
    /// follows the joystick.
    /// </summary>
    protected static string Level(int level)
    {
        return Do("load scene " + level, "wait 1");
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Vector3 d = expected - actual;
        Assert.True(System.Math.Abs(d.x) + System.Math.Abs(d.y) + System.Math.Abs(d.z) < 0.05f, $"expected {expected}, was {actual}");
    }
}
