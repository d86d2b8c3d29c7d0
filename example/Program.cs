/*
 * Runs the game from a console: Main registers the scene builders, loads the menu, then takes one
 * command per input line until input ends or Host.Quitting is set. Do feeds each command to the
 * joystick, the keys, the scene loader or a button, runs whole engine frames and returns Screen's
 * report. Find, Click and Screen see only Scenes.Made, the components the last built scene
 * recorded. Each report that lists sounds empties Host.Played.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game: builds the scenes, takes typed commands, runs the frames
/// and prints a line of what the screen shows after each command.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        // The menu is loaded like any typed command, so a frame runs and its screen line prints
        // before the first input is read.
        System.Console.WriteLine(Do("load menu"));
        string line;
        while (!Host.Quitting && (line = System.Console.ReadLine()) != null)
        {
            System.Console.WriteLine(Do(line));
        }
    }

    /// <summary>
    /// Carries out one command, runs its frames and tells what the screen shows.
    /// </summary>
    public static string Do(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            case "load" when words.Length > 1:
                // The optional third word is the level, 1 when missing or not an integer: "load
                // scene 0" builds level 0, which LevelManager treats as the tutorial.
                Scenes.Level = words.Length > 2 && int.TryParse(words[2], out int level) ? level : 1;
                Scenes.Made.Clear();
                SceneManager.LoadScene(words[1]);
                break;
            // Both axes must parse as invariant numbers, e.g. "touch 0 1" holds the "Movement"
            // joystick straight up, and it stays held across later commands until "release".
            case "touch" when words.Length == 3 && Number(words[1], out float h) && Number(words[2], out float v):
                UltimateJoystick.Hold("Movement", h, v);
                break;
            case "release":
                UltimateJoystick.Release("Movement");
                break;
            // The key name is matched without case, so "key r" presses KeyCode.R; it counts as
            // down only in this command's one frame, since Frame clears the keys.
            case "key" when words.Length == 2 && System.Enum.TryParse(words[1], true, out KeyCode key):
                Host.Press(key);
                break;
            case "click" when words.Length > 1:
                if (!Click(words[1], words.Skip(2).FirstOrDefault()))
                {
                    return "unknown button: " + line;
                }
                break;
            case "wait" when words.Length == 2 && Number(words[1], out float seconds):
                // Seconds become 0.02 s frames, rounded half to even: "wait 1" runs 50 frames, and
                // "wait 0.01" rounds 0.5 down to none.
                frames = (int)System.Math.Round(seconds / Time.fixedDeltaTime);
                break;
            default:
                return "unknown command: " + line;
        }
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
        }
        return Screen();
    }

    /// <summary>
    /// The first script or UI part of that kind in the scene loaded last.
    /// </summary>
    public static T Find<T>() where T : Component
    {
        // Null when the scene added none; with several, the one added first through Scenes.Add
        // wins.
        return Scenes.Made.OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// A UI button, "Type.Method": calls that public method of the scene's component, with the
    /// argument where it takes one, and plays the click sound where the scene has one.
    /// </summary>
    private static bool Click(string button, string argument)
    {
        string[] names = button.Split('.');
        // The type is matched by its simple name, so "click DeathMenu.Retry" targets the scene's
        // DeathMenu; a name without exactly one dot never finds a method.
        Component target = Scenes.Made.FirstOrDefault(c => c.GetType().Name == names[0]);
        MethodInfo method = names.Length == 2 ? target?.GetType().GetMethod(names[1]) : null;
        // The argument must match the parameter count: a method with no parameter takes no third
        // word, and a one-parameter method needs one.
        if (method == null || method.GetParameters().Length != (argument == null ? 0 : 1))
        {
            return false;
        }
        object[] arguments;
        try
        {
            // The word is converted to the parameter's type with invariant culture, e.g. "2" for
            // an int; a malformed number returns false before any sound plays.
            arguments = method.GetParameters().Select(p => System.Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        }
        catch (System.FormatException)
        {
            return false;
        }
        Find<SoundManager>()?.ClickSound();
        method.Invoke(target, arguments);
        return true;
    }

    /// <summary>
    /// One line of what the screen shows, and the sounds played since the last line.
    /// </summary>
    private static string Screen()
    {
        List<string> parts = new List<string> { SceneManager.GetActiveScene().name };
        PlayerMovement player = Find<PlayerMovement>();
        if (player != null)
        {
            // The flags are read from the first child's Animator; with no child a new Animator is
            // read instead.
            Animator animator = player.transform.childCount > 0 ? player.transform.GetChild(0).GetComponent<Animator>() : new Animator();
            string[] flags = new[] { "Walk Forward", "Walk Backward", "Die" }.Where(animator.GetBool).ToArray();
            parts.Add($"robot {player.activerobot} at {player.transform.position} scale {F(player.transform.localScale.x)}");
            parts.Add("anim " + (flags.Length > 0 ? string.Join(", ", flags) : "none"));
        }
        RobotChoose chooser = Find<RobotChoose>();
        if (chooser != null)
        {
            parts.Add("robot panel " + (chooser.robotSelect.activeSelf ? "open" : "closed"));
            parts.Add("obstacles " + GameObject.FindGameObjectsWithTag("Obstacle").Length);
        }
        LevelManager level = Find<LevelManager>();
        if (level != null)
        {
            DeathMenu death = Find<DeathMenu>();
            GameObject gate = Tagged("GateDisabled");
            // This block reads the player, death menu, Text and tagged objects that the level
            // builder makes, and expects all of them to exist.
            parts.Add($"level {level.currentLevel} dead {player.isDead} paused {level.pause} exited {level.exited}");
            parts.Add(death.gameObject.activeSelf ? $"death menu{(death.offer.activeSelf ? " with offer" : "")}: {death.deathReason.text}" : "no death menu");
            parts.Add($"shrink button \"{Find<Text>().text}\" points {player.points}");
            parts.Add($"power {F(player.shrink_power)} fill {F(player.shrinkPowerImage.fillAmount)}, time {F(player.shrink_time)} fill {F(player.shrinkTimeImage.fillAmount)}, scan {F(player.scan_time)} fill {F(player.scanTimeImage.fillAmount)}");
            parts.Add($"scan range {F(player.scanner.ScanRange)} camera at {player.camera.transform.position}");
            parts.Add($"enemy {(Tagged("Enemy").GetComponent<MeshRenderer>().enabled ? "shown" : "hidden")}, falling floor y {F(Scenes.FallingFloor.position.y)}");
            parts.Add($"opener {Hex(Tagged("Opener"))} door y {F(Tagged("DoorClosed").transform.position.y)}, activator {Hex(Tagged("ExitActivator"))} gate {Hex(gate.transform.GetChild(0).gameObject)} light {(gate.transform.GetChild(1).gameObject.activeSelf ? "on" : "off")}");
            parts.Add($"info {(level.levelInfo.activeSelf ? "shown" : "hidden")}, scan button {(level.ScanButtonTime.activeSelf ? "shown" : "hidden")}, tutorial step {(level.tutorialsthirdStep ? 3 : level.tutorialsecondStep ? 2 : 1)}");
        }
        if (Host.Played.Count > 0)
        {
            // Repeats are counted in order of first play: clickSound, step, step gives
            // "clickSound, step x2".
            parts.Add("sounds " + string.Join(", ", Host.Played.GroupBy(n => n).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key)));
            Host.Played.Clear();
        }
        return string.Join(" | ", parts);
    }

    public static GameObject Tagged(string tag)
    {
        return GameObject.FindGameObjectWithTag(tag);
    }

    private static string Hex(GameObject drawn)
    {
        Color c = drawn.GetComponent<Renderer>().sharedMaterial.color;
        // Each channel is scaled to 0..255 and truncated, ignoring alpha: 0.5 gives 127, "7F", and
        // pure green gives "#00FF00".
        return $"#{(int)(c.r * 255):X2}{(int)(c.g * 255):X2}{(int)(c.b * 255):X2}";
    }

    private static string F(float value)
    {
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    private static bool Number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
