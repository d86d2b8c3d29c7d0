/*
 * Builds the game's scenes in code: Register maps scene names to builders that the Host calls when
 * that scene loads. Menu and Level1 each empty Made, create objects and wire their fields, private
 * ones through Host.SetField, as a scene file would. Only components added through Add land in
 * Made, where Program finds and clicks them. Level1 reads Level and keeps its falling floor in
 * FallingFloor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code from the game's classes, with their serialized fields set
/// as the scene sets them. Models are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The currentLevel of the next "scene" that loads.
    /// </summary>
    public static int Level = 1;

    /// <summary>
    /// The scripts and UI parts of the scene loaded last, which the buttons and the screen use.
    /// </summary>
    public static readonly List<Component> Made = new List<Component>();

    /// <summary>
    /// The level's falling floor, which is untagged once touched.
    /// </summary>
    public static Transform FallingFloor;

    public static void Register()
    {
        Host.Register("menu", Menu);
        Host.Register("scene", Level1);
        // "level_scene" only empties Made, so after it loads the screen line shows the scene name
        // alone.
        Host.Register("level_scene", Made.Clear);
    }

    /// <summary>
    /// The robot walking as a backdrop, obstacles ahead of it, and the menu's buttons.
    /// </summary>
    private static void Menu()
    {
        Made.Clear();
        Box("Floor", "Untagged", new Vector3(0, -0.5f, 5000), new Vector3(10, 1, 10000));
        PlayerMovement player = Player();

        // The obstacle is a model kept outside the scene's objects and handed to the Spawner as
        // the one kind it copies.
        GameObject obstacle = Host.Model("Obstacle");
        obstacle.tag = "Obstacle";
        obstacle.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        Spawner spawner = Add<Spawner>(new GameObject("Spawner"));
        spawner.playerTransform = player.transform;
        spawner.obstacles = new[] { obstacle };

        GameObject robotSelect = Hidden("RobotSelect");
        GameObject buttons = new GameObject("Buttons");
        // RobotChoose, RobotManager and Quit share one object and the RobotSelect panel, which
        // starts hidden; Click reaches them by type name.
        Add<RobotChoose>(buttons).robotSelect = robotSelect;
        RobotManager robotManager = Add<RobotManager>(buttons);
        robotManager.robotSelect = robotSelect;
        robotManager.tiles = spawner;
        // Private fields are set by name, so a misspelt name makes SetField throw a
        // NullReferenceException.
        Host.SetField(robotManager, "player", player);
        Add<Quit>(buttons);
        Add<SceneLoader>(new GameObject("SceneLoader"));
    }

    /// <summary>
    /// The level: the robot with its camera, scanner and UI, the managers, and one object of each
    /// kind that the robot meets, laid out as README.md tells.
    /// </summary>
    private static void Level1()
    {
        Made.Clear();
        PlayerMovement player = Player();
        GameObject ui = new GameObject("UI");
        // This is the first Text added through Add, so Find<Text>() in the screen line reads it;
        // the death reason's Text skips Add and stays out of Made.
        Host.SetField(player, "ShrinkButtonText", Add<Text>(ui));
        player.shrinkPowerImage = Add<Image>(ui);
        player.shrinkTimeImage = Add<Image>(ui);
        player.scanTimeImage = Add<Image>(ui);
        player.scanner = Add<ScannerEffectDemo>(new GameObject("Scanner"));
        player.UnityAds = new GameObject("Ads").AddComponent<UnityAdsScript>();
        player.camera = Add<CameraMotor>(new GameObject("Camera"));
        // CameraMotor keeps the offset from lookAt that it sees first; against the robot at (0, 1,
        // 0) that is (-6, 4, 0).
        player.camera.transform.position = new Vector3(-6, 5, 0);

        SoundManager soundManager = Add<SoundManager>(new GameObject("SoundManager"));
        soundManager.gameObject.AddComponent<AudioSource>();
        foreach (string clip in new[] { "buttonSound", "errorSound", "openerSound", "enemySound", "levelFinishSound", "clickSound", "shrinkSound" })
        {
            // Seven 0.5 s clips go into private fields named as the clips; the two greeting clips
            // are public and last 2 s.
            Host.SetField(soundManager, clip, new AudioClip(clip, 0.5f));
        }
        soundManager.anna_hi = new AudioClip("anna_hi", 2f);
        soundManager.anna_move = new AudioClip("anna_move", 2f);
        Host.SetField(player, "soundManager", soundManager);

        LevelManager levelManager = Add<LevelManager>(new GameObject("LevelManager") { tag = "LevelManager" });
        levelManager.currentLevel = Level;
        levelManager.player = player;
        levelManager.soundManager = soundManager;
        levelManager.ScanButtonTime = Hidden("ScanButton");
        levelManager.levelInfo = Hidden("LevelInfo");
        soundManager.levelManager = levelManager;
        Host.SetField(player, "levelmanager", levelManager);

        // The death menu starts inactive, but its script is still in Made, so the screen line can
        // read whether it is shown.
        DeathMenu deathMenu = Add<DeathMenu>(Hidden("DeathMenu"));
        deathMenu.deathReason = deathMenu.gameObject.AddComponent<Text>();
        deathMenu.offer = new GameObject("Offer");
        deathMenu.offer.transform.parent = deathMenu.transform;
        Host.SetField(deathMenu, "player", player);
        Host.SetField(deathMenu, "levelmanager", levelManager);
        Host.SetField(player, "dm", deathMenu);

        // Spans x -7 to 10 and z -15 to 15, with its top at y 0.
        Box("Floor", "Untagged", new Vector3(1.5f, -0.5f, 0), new Vector3(17, 1, 30));
        Box("Enemy", "Enemy", new Vector3(6, 1, 2), new Vector3(1, 2, 1)).GetComponent<MeshRenderer>().enabled = false;
        MovingObject mover = Add<MovingObject>(Box("MovingEnemy", "MovingEnemy", new Vector3(0, 1, 12), new Vector3(1, 2, 1)));
        Host.SetField(mover, "moveTo", "avoid_z");
        Host.SetField(mover, "moveValue", 6f);
        Host.SetField(mover, "speed", 3f);
        // Void, Blind and FallingFloor tiles lie in a row at z 2 on the robot's negative x side,
        // their tops at y 0.
        Box("Void", "Void", new Vector3(-3, -0.5f, 2), new Vector3(2, 1, 2));
        Box("Blind", "Blind", new Vector3(-6, -0.5f, 2), new Vector3(2, 1, 2));
        FallingFloor = Box("FallingFloor", "FallingFloor", new Vector3(-8, -0.5f, 2), new Vector3(2, 1, 2)).transform;
        // Opener, door and exit activator lie one behind another along negative z, ahead of the
        // gate at z -10.
        Box("Opener", "Opener", new Vector3(3, -0.5f, -1), new Vector3(2, 1, 2));
        Box("Door", "DoorClosed", new Vector3(0, 1, -4), new Vector3(4, 2, 1));
        Box("ExitActivator", "ExitActivator", new Vector3(0, -0.5f, -7), new Vector3(2, 1, 2));
        // Child order matters: the screen line reads child 0, the portal, for its colour and child
        // 1, the light, for on or off.
        GameObject gate = new GameObject("Gate") { tag = "GateDisabled" };
        gate.transform.position = new Vector3(0, 1, -10);
        GameObject portal = Box("Portal", "GateDisabled", gate.transform.position, new Vector3(2, 2, 1));
        portal.GetComponent<BoxCollider>().enabled = false;
        portal.transform.parent = gate.transform;
        Hidden("Light").transform.parent = gate.transform;
        GameObject frame = Box("Frame", "Untagged", gate.transform.position, new Vector3(3, 3, 1));
        frame.GetComponent<BoxCollider>().enabled = false;
        frame.transform.parent = gate.transform;
        Box("Exit", "Exit", new Vector3(5, 1, 7), new Vector3(2, 2, 2));
    }

    /// <summary>
    /// The robot at (0, 1, 0) with the two robot models it chooses between.
    /// </summary>
    private static PlayerMovement Player()
    {
        GameObject robot = new GameObject("Player");
        robot.transform.position = new Vector3(0, 1, 0);
        // Added before PlayerMovement, so the controller already exists if PlayerMovement's Awake
        // runs as the script is added.
        robot.AddComponent<CharacterController>();
        PlayerMovement player = Add<PlayerMovement>(robot);
        Host.SetField(player, "Robot1", RobotModel("Robot1"));
        Host.SetField(player, "Robot2", RobotModel("Robot2"));
        return player;
    }

    private static GameObject RobotModel(string name)
    {
        // Each robot model is kept out of the scene like the obstacle and carries an Animator, a
        // Rigidbody and a 0.4 s "step" sound.
        GameObject model = Host.Model(name);
        model.AddComponent<Animator>();
        model.AddComponent<Rigidbody>();
        model.AddComponent<AudioSource>().clip = new AudioClip("step", 0.4f);
        return model;
    }

    /// <summary>
    /// A solid, drawn box of the given size around position.
    /// </summary>
    private static GameObject Box(string name, string tag, Vector3 position, Vector3 size)
    {
        GameObject box = new GameObject(name) { tag = tag };
        box.transform.position = position;
        // Position is the centre and scale the size, so a box at y -0.5 with height 1 has its top
        // at y 0.
        box.transform.localScale = size;
        box.AddComponent<BoxCollider>();
        box.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        return box;
    }

    private static GameObject Hidden(string name)
    {
        GameObject hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    private static T Add<T>(GameObject gameObject) where T : Component, new()
    {
        T component = gameObject.AddComponent<T>();
        Made.Add(component);
        return component;
    }
}
