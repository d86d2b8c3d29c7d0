/*
 * Drives the game through typed commands and checks object state, PlayerPrefs saves and the
 * printed screen lines. Every test starts from the GameTest constructor: scenes registered, saves
 * wiped, joystick released and the played list emptied. Tests run one at a time because they share
 * the static Host state. Do and Level return the screen text, so a Contains on it checks for a
 * sound or message. Near allows a summed absolute error below 0.05 over the three axes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One test for each feature of the game.
/// </summary>
public class FeatureTests : GameTest
{
    /// <summary>
    /// The robot model is the player's first child; the chosen-robot test shows a Robot2 clone
    /// parented there.
    /// </summary>
    private static Animator Animator => Player.transform.GetChild(0).GetComponent<Animator>();
    /// <summary>
    /// FindGameObjectsWithTag lists live, active objects in the order they were made, so index 0 is
    /// the oldest obstacle.
    /// </summary>
    private static GameObject[] Obstacles => GameObject.FindGameObjectsWithTag("Obstacle");

    [Fact]
    public void MenuRobotWalksForwardWithItsStepSoundLooping()
    {
        // One second after the menu loads, the step sound must have been printed and the robot
        // must stand near z 5.1 with Walk Forward set.
        Assert.Contains("sounds step x", Do("load menu", "wait 1"));
        Near(new Vector3(0, 1, 5.1f), Robot);
        Assert.True(Animator.GetBool("Walk Forward"));
    }

    [Fact]
    public void SpawnerPutsRedHalfSizeObstaclesAheadAsThePlayerCoversTenToTwentyUnits()
    {
        // The window is narrow: no obstacle by 1.3 s, exactly one by 1.5 s, between 19 and 20
        // units ahead of the robot.
        Do("load menu", "wait 1.3");
        Assert.Empty(Obstacles);
        Do("wait 0.2");
        GameObject first = Assert.Single(Obstacles);
        Assert.InRange(first.transform.position.z - Robot.z, 19f, 20f);
        // The material getter copies the shared color into the renderer's own material on first
        // read, so this still reads the color the obstacle was given.
        Assert.Equal(Color.red, first.GetComponent<Renderer>().material.color);
        Assert.Equal(0.5f, first.transform.localScale.x);

        // The first obstacle is taken as 20 ahead of the robot and later ones as 25. So each
        // walked value is roughly where the robot stood when that obstacle appeared, and
        // neighbouring values must differ by 10 to 20 units, plus 0.11 slack.
        Program.Find<Spawner>().IncreaseDistance(5);
        Do("wait 8");
        float[] walked = Obstacles.Select((o, i) => o.transform.position.z - (i == 0 ? 20 : 25)).ToArray();
        Assert.True(walked.Length >= 3);
        Assert.All(walked.Zip(walked.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 10f, 20.11f));
        Do("wait 20");
        // After 28 more seconds, every obstacle left lies between 25.1 ahead and 30.2 behind the
        // robot, so none far behind may remain.
        Assert.All(Obstacles, o => Assert.InRange(Robot.z - o.transform.position.z, -25.1f, 30.2f));
    }

    [Fact]
    public void RobotPanelOpensAndCloses()
    {
        Do("load menu", "click RobotChoose.OpenChoser");
        Assert.True(Program.Find<RobotChoose>().robotSelect.activeSelf);
        Do("click RobotChoose.CloseChoser");
        Assert.False(Program.Find<RobotChoose>().robotSelect.activeSelf);
    }

    [Fact]
    public void ChosenRobotIsSavedSwappedAndRestoredAtTheNextStart()
    {
        // After SetRobot 2 and then 1, the saved "robot" key holds the last choice and the panel
        // stays open. Only SetRobotMain closes it.
        Do("load menu", "click RobotChoose.OpenChoser", "click RobotManager.SetRobot 2", "click RobotManager.SetRobot 1");
        Assert.Equal(1, PlayerPrefs.GetInt("robot"));
        Assert.True(Program.Find<RobotChoose>().robotSelect.activeSelf);
        Do("click RobotManager.SetRobotMain 2");
        Assert.False(Program.Find<RobotChoose>().robotSelect.activeSelf);
        // Exactly one active untagged object may carry an Animator, so the earlier model must be
        // gone. Instantiate appends "(Clone)" to the prefab name.
        GameObject model = Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.GetComponent<Animator>() != null);
        Assert.Equal("Robot2(Clone)", model.name);
        Assert.Same(Player.transform, model.transform.parent);

        // After a fresh menu load, the player's first child must again be a Robot2 clone.
        Do("load menu");
        Assert.Equal("Robot2(Clone)", Player.transform.GetChild(0).gameObject.name);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        // Console in and out are process-wide, so the writer is put back before asserting. Main
        // reads the two commands from the string reader and must print exactly two non-empty
        // lines.
        TextWriter console = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetIn(new StringReader("click Quit.QuitGame\nwait 1\n"));
        System.Console.SetOut(output);
        Program.Main();
        System.Console.SetOut(console);
        Assert.Equal(2, output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Length);
    }

    [Fact]
    public void SceneLoaderLoadsTheLevelSceneAndSurvivesAsOneInstance()
    {
        // Loading the menu twice gives a second chance to create a SceneLoader. After the level
        // scene loads, the instance and its single carrier object must be unchanged.
        Do("load menu", "load menu");
        SceneLoader loader = SceneLoader.Instance;
        Do("click SceneLoader.LoadScene", "wait 0.1");
        Assert.Equal("level_scene", SceneManager.GetActiveScene().name);
        Assert.True(SceneManager.GetActiveScene().isLoaded);
        Assert.Same(loader, SceneLoader.Instance);
        Assert.Same(loader.gameObject, Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.GetComponent<SceneLoader>() != null));
    }

    [Fact]
    public void RobotWalksByItselfThenFollowsTheJoystickAndDiesOnceWhenItFalls()
    {
        // The joystick is pushed at once, but the robot first walks by itself to (0, 1, 2).
        // Afterwards joystick vertical moves +x, and horizontal 1 pulls z below 1.1.
        Do("load scene 1", "touch 0 1", "wait 0.96");
        Near(new Vector3(0, 1, 2), Robot);
        Assert.Contains("step", Do("wait 0.5"));
        Assert.True(Robot.x > 2f && Animator.GetBool("Walk Forward"));
        Do("touch 1 0", "wait 0.2");
        Assert.True(Robot.z < 1.1f);
        Do("touch 0 -1", "wait 0.1");
        Assert.True(Animator.GetBool("Walk Backward"));
        // Walking backward for 5.5 s drops the robot below -1.5. The offer stays hidden on this
        // first death.
        Do("wait 5.5");
        Assert.True(Player.isDead && Robot.y < -1.5f);
        Assert.StartsWith("You have fallen.", Menu.deathReason.text);
        Assert.False(Menu.offer.activeSelf);
        // After the retry the robot may sink below 0 without being counted dead a second time.
        Do("click DeathMenu.Retry", "touch 0 1", "wait 2.4");
        Assert.True(Robot.y < 0 && !Player.isDead);
    }

    [Fact]
    public void TutorialLocksMovementUntilTheGreetingShowsTheScanButton()
    {
        // Level(0)'s output is joined to the next commands, so the greeting may print in either.
        // Holding the joystick for three seconds must leave x at 0.
        Assert.Contains("anna_hi", Level(0) + Do("touch 0 1", "wait 3"));
        Assert.Equal(0f, Robot.x);
        Assert.False(Manager.ScanButtonTime.activeSelf || Manager.tutorialsecondStep);
        Do("release", "wait 1.5");
        Assert.True(Manager.ScanButtonTime.activeSelf && Manager.tutorialsecondStep);
        Assert.False(Manager.tutorialsthirdStep);
        // The move line comes half a second after the scan button shows. The third step only
        // begins once the joystick is pushed again.
        Assert.Contains("anna_move", Do("wait 0.5"));
        Do("touch 0 1", "wait 0.2");
        Assert.True(Manager.tutorialsthirdStep && Robot.x > 0f);
    }

    [Fact]
    public void ShrinkUsesTheOneChargeForShrinkTime()
    {
        Level(1);
        // E uses the single charge: scale 0.9 to three decimals, the button reads "0 LEFT", and
        // the sound plays. After 1.1 s the scale is back to 1, and a second shrink neither plays
        // nor scales.
        string screen = Do("key E");
        Assert.Equal(0.9f, Player.transform.localScale.x, 3);
        Assert.Contains("shrink button \"0 LEFT\"", screen);
        Assert.Contains("shrinkSound", screen);
        Do("wait 1.1");
        Assert.Equal(1f, Player.transform.localScale.x);
        Assert.DoesNotContain("shrinkSound", Do("click PlayerMovement.Shrink"));
        Assert.Equal(1f, Player.transform.localScale.x);
    }

    [Fact]
    public void UpgradesSpendPointsShowFillsAndAreLoadedAtTheNextStart()
    {
        // Three saved points pay for three upgrades. Each fill is the value over its cap, e.g.
        // shrink time 1.5 of 3 gives 0.5. The values and the zero balance must survive a reload.
        PlayerPrefs.SetInt("points", 3);
        Level(1);
        Do("click PlayerMovement.IncShrink_Power 0.1", "click PlayerMovement.IncShrink_Time 0.5", "click PlayerMovement.IncScan_Time 1");
        Assert.Equal(0, Player.points);
        Assert.Equal(0.2f / 0.7f, Player.shrinkPowerImage.fillAmount, 3);
        Assert.Equal(1.5f / 3f, Player.shrinkTimeImage.fillAmount, 3);
        Assert.Equal(3f / 4f, Player.scanTimeImage.fillAmount, 3);

        Level(1);
        Assert.Equal(0, Player.points);
        Assert.Equal(0.2f, Player.shrink_power, 3);
        Assert.Equal(1.5f, Player.shrink_time, 3);
        Assert.Equal(3f, Player.scan_time, 3);
    }

    [Fact]
    public void HazardsKillSlowBlindAndDropTheFloor()
    {
        // Three hazards, each on a freshly loaded level. Walking +x for 1.2 s meets the enemy,
        // which must then be visible. Walking +z for 2.5 s kills. Walking backward, x drops 1.5 in
        // half a second, where the retry test reaches 2.5 in 0.48 s. That run then blinds the
        // scanner to range 5 (55 after a retry) and drops the floor from -0.5 to -10.5.
        Assert.Contains("enemySound", Level(1) + Do("touch 0 1", "wait 1.2"));
        Assert.StartsWith("You were hit.", Menu.deathReason.text);
        Assert.True(Program.Tagged("Enemy").GetComponent<MeshRenderer>().enabled);
        Level(1);
        Do("touch -1 0", "wait 2.5");
        Assert.True(Player.isDead);

        Level(1);
        Do("touch 0 -1", "wait 0.5");
        float x = Robot.x;
        Do("wait 0.5");
        Assert.Equal(-1.5f, Robot.x - x, 1);
        Assert.Contains("errorSound", Do("wait 0.4"));
        Assert.Equal(5f, Player.scanner.ScanRange);
        Do("wait 0.6", "release");
        Assert.Equal(-0.5f, Scenes.FallingFloor.position.y);
        Do("wait 2");
        Assert.Equal(-10.5f, Scenes.FallingFloor.position.y);
    }

    [Fact]
    public void OpenerLiftsTheDoorsAndTheActivatorEnablesTheGate()
    {
        // The opener turns green through its shared material and raises the door to y 5. The
        // gate's first collider stays off until the activator is hit; then its second child shows
        // and its third is tinted.
        Assert.Contains("openerSound", Level(1) + Do("touch 1 1", "wait 0.4"));
        Assert.Equal(Color.green, Program.Tagged("Opener").GetComponent<Renderer>().sharedMaterial.color);
        Assert.Equal(5f, Program.Tagged("DoorClosed").transform.position.y);

        Transform gate = Program.Tagged("GateDisabled").transform;
        Assert.False(gate.GetChild(0).GetComponent<BoxCollider>().enabled);
        Assert.Contains("buttonSound", Do("touch 0 -1", "wait 0.4", "touch 1 0", "wait 1.2"));
        Assert.Equal(Color.green, Program.Tagged("ExitActivator").GetComponent<Renderer>().sharedMaterial.color);
        Assert.True(gate.GetChild(0).GetComponent<BoxCollider>().enabled && gate.GetChild(1).gameObject.activeSelf);
        Assert.Equal(new Color32(255, 146, 146, 255), gate.GetChild(2).GetComponent<Renderer>().sharedMaterial.color);
        Do("wait 1");
        Assert.True(Manager.exited);
    }

    [Fact]
    public void ExitEndsTheLevelWithAPointAndSavesTheLevelReached()
    {
        // Reaching the exit pauses, shows the level info, grants one point and saves level 2.
        Assert.Contains("levelFinishSound", Level(1) + Do("touch -1 1", "wait 1.5"));
        Assert.True(Manager.exited && Manager.pause && Manager.levelInfo.activeSelf);
        Assert.Equal(1, Player.points);
        Assert.Equal(1, PlayerPrefs.GetInt("points"));
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
    }

    [Fact]
    public void DeathPausesSavesAndShowsTheMenuWithTheOfferFromTheSecondDeath()
    {
        Level(1);
        Do("touch 0 1", "wait 1.2");
        Assert.True(Manager.pause && Menu.gameObject.activeSelf);
        Assert.False(Menu.offer.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("deaths"));
        // The percentage allows a comma or a point, since its formatting follows the culture.
        Assert.Matches(@"^You were hit\. You died less than \d+[.,]\d\d% players, keep trying!$", Menu.deathReason.text);
        Do("click DeathMenu.Retry", "touch -1 0", "wait 3");
        // A second death, after the retry, shows the offer.
        Assert.True(Menu.gameObject.activeSelf && Menu.offer.activeSelf);
    }

    [Fact]
    public void RetryRespawnsThePlayerAtTheStartUnpaused()
    {
        Level(1);
        // Backs away, shrinks, then walks forward to die while shrunk. After the retry the charge
        // is restored, the button reads "LEFT: 1", the scan range is 55, and normal walking
        // reaches x 2.5 in 0.48 s.
        Do("touch 0 -1", "wait 0.5", "key E", "touch 0 1", "wait 2.6");
        Assert.True(Player.isDead);
        Assert.Contains("shrink button \"LEFT: 1\"", Do("release", "click DeathMenu.Retry"));
        Near(new Vector3(0, 1, 0), Robot);
        Assert.False(Player.isDead || Manager.pause || Menu.gameObject.activeSelf || Program.Find<SoundManager>().hit_enemy);
        Assert.Equal(1, Player.shrink_charges);
        Assert.Equal(55f, Player.scanner.ScanRange);
        Assert.False(Animator.GetBool("Die"));
        Do("touch 0 1", "wait 0.48");
        Assert.Equal(2.5f, Robot.x, 1);
    }

    [Fact]
    public void SetSpeedMeasuresFromFive()
    {
        Level(1);
        // The same SetSpeed 2 twice leaves x at 3.5 after 0.48 s, one unit past the default run.
        Do("click PlayerMovement.SetSpeed 2", "click PlayerMovement.SetSpeed 2", "touch 0 1", "wait 0.48");
        Assert.Equal(3.5f, Robot.x, 1);
    }

    [Fact]
    public void MovingObjectsFollowTheirPatternsAndStandStillWhilePaused()
    {
        Level(1);
        string[] patterns = { "forward", "avoid_z", "left", "right", "clock", "clock2", "circle1", "circle2", "up", "up2", "spin" };
        // Parenting keeps world position, so moving the offset afterwards shifts every mover. The
        // checks read localPosition, so the shift drops out.
        Transform offset = new GameObject("offset").transform;
        Transform[] movers = patterns.Select(p => Mover(p, offset)).ToArray();
        offset.position = new Vector3(4, 0, 4);
        Do("wait 1.5");
        Vector3 Moved(string pattern) => movers[System.Array.IndexOf(patterns, pattern)].localPosition;
        float Facing(string pattern) => (movers[System.Array.IndexOf(patterns, pattern)].rotation * Vector3.forward).z;
        Assert.InRange(Moved("forward").z, 0.5f, 2f);
        Assert.InRange(Moved("avoid_z").z, -2f, -0.5f);
        Assert.InRange(Moved("left").x, -2f, -0.5f);
        Assert.InRange(Moved("right").x, 0.5f, 2f);
        Assert.True(Facing("clock") < 0f && Facing("clock2") > 0f);
        // With moveValue 2 and 1.5 s elapsed, circle1 should sit near (2·cos 1.5, 0, 2·sin 1.5),
        // about (0.14, 0, 1.99).
        Near(new Vector3(2 * Mathf.Cos(1.5f), 0, 2 * Mathf.Sin(1.5f)), Moved("circle1"));
        Near(new Vector3(2 * Mathf.Sin(1.5f), 0, 2 * Mathf.Cos(1.5f)), Moved("circle2"));
        Near(new Vector3(2 * Mathf.Sin(1.5f), Mathf.Sin(1.5f), 0), Moved("up"));
        Near(new Vector3(2 * Mathf.Sin(1.5f), Mathf.Cos(1.5f), 0), Moved("up2"));
        // Spin turns in place, so its local position stays at zero.
        Near(Vector3.zero, Moved("spin"));

        // Pause is set directly on the manager, and the positions must match exactly after half a
        // second.
        Manager.pause = true;
        Vector3[] before = movers.Select(m => m.position).ToArray();
        Do("wait 0.5");
        Assert.Equal(before, movers.Select(m => m.position));
    }

    private static Transform Mover(string pattern, Transform parent)
    {
        // The fields are set by name through Host.SetField after the component is added.
        MovingObject mover = new GameObject(pattern).AddComponent<MovingObject>();
        mover.transform.parent = parent;
        Host.SetField(mover, "moveTo", pattern);
        Host.SetField(mover, "moveValue", 2f);
        Host.SetField(mover, "speed", 2f);
        Host.SetField(mover, "timerSwitch", 1f);
        return mover.transform;
    }

    [Fact]
    public void EffectsPlayOnceUntilResetHitsClicksEveryTimeAndTutorialLinesAfterHalfASecond()
    {
        Level(1);
        SoundManager sounds = Program.Find<SoundManager>();
        System.Action[] effects = { sounds.OpenGates, sounds.HitBlinder, sounds.HitOpener, sounds.ShrinkSound, sounds.HitEnemy, sounds.LevelEnd };
        string[] names = { "buttonSound", "errorSound", "openerSound", "shrinkSound", "enemySound", "levelFinishSound" };
        Host.Played.Clear();
        // Played order: each effect once, the second round silent, each effect again after
        // ResetHits, then both clicks. So effects play once per reset and clicks every time.
        effects.Concat(effects).Append(sounds.ResetHits).Concat(effects).Append(sounds.ClickSound).Append(sounds.ClickSound).ToList().ForEach(play => play());
        Assert.Equal(names.Concat(names).Append("clickSound").Append("clickSound"), Host.Played);

        // StartCoroutine runs the routine to its first yield now. The line is absent at 0.4 s and
        // printed by 0.6 s.
        sounds.StartCoroutine(sounds.PlayTutorial(sounds.anna_move));
        Assert.DoesNotContain("anna_move", Do("wait 0.4"));
        Assert.Contains("anna_move", Do("wait 0.2"));
    }

    [Fact]
    public void KeyRWipesTheSaves()
    {
        PlayerPrefs.SetInt("level", 3);
        Level(1);
        // R deletes the saved keys, so the level set before loading is gone.
        Do("key R");
        Assert.False(PlayerPrefs.HasKey("level"));
    }

    [Fact]
    public void CameraKeepsItsStartingOffsetFromTheRobot()
    {
        Level(1);
        // The camera-to-robot offset is taken after the first second and must hold after a
        // diagonal walk.
        Vector3 offset = Player.camera.transform.position - Robot;
        Do("touch 1 1", "wait 0.3");
        Near(offset, Player.camera.transform.position - Robot);
    }
}
