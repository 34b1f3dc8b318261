/*
 * Builds one playable level in code. Start registers Build as the scene named Level, loads it,
 * then slots a Jump module into the robot's CharacterModuleHandler; that lookup needs the scene
 * built by the time LoadScene returns, or the call throws on a null handler. Build adds the camera
 * and sound managers, a floor and the robot, then a terminal whose save listener is the door's
 * DoorOpen, so a save on the terminal reaches MainDoorTerminal. Settings that components keep
 * private go through StandIn.Set as name and value pairs, and its result is used as the component
 * itself. Events made by Told go to Report.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using GameOver;
using Music_SFX;
using PuzzleElements.MovingObjects;
using PuzzleElements.Terminal_;
using Text.txt;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the example's level from the game's own classes, the way its scene would: camera, sound,
/// music, a floor, the robot, and a terminal whose password opens a door.
/// </summary>
public static class Level
{
    /// <summary>
    /// Door hands this to the door's MainDoorTerminal as its password.
    /// </summary>
    public const string Password = "letmein";
    /// <summary>
    /// Robot turns this into a mask with 1 &lt;&lt; SlopeLayer, so layer 8 gives 256. It must stay
    /// within 0 to 31 to fit an int mask.
    /// </summary>
    public const int SlopeLayer = 8;

    /// <summary>Where the level's events are told; the example prints them.</summary>
    public static Action<string> Report = _ => { };

    /// <summary>
    /// SetParent runs before the position is set, and position is in world space. A child therefore
    /// lands on the given world point, not offset by its parent.
    /// </summary>
    public static GameObject Box(string name, Vector3 position, Vector3 size, bool isTrigger = false, Transform parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.transform.position = position;
        var box = gameObject.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return gameObject;
    }

    public static EventReference Sound(string path) => new EventReference { Path = path };

    /// <summary>
    /// The listener reads Report when the event fires, not when it is made, so replacing Report
    /// later still reaches the new one.
    /// </summary>
    public static UnityEvent Told(string message)
    {
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(() => Report(message));
        return unityEvent;
    }

    /// <summary>The main camera, the SoundManager and the MusicManager every level has.</summary>
    public static void Basics(bool isMainMenu = false)
    {
        // The MainCamera tag is what Unity's Camera.main looks for.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(5f, 4f, -14f);
        StandIn.Set(new GameObject("SoundManager").AddComponent<SoundManager>(),
            ("jumpSFX", Sound("event:/SFX/Jump")), ("landSFX", Sound("event:/SFX/Land")),
            ("textBubbleAppearSound", Sound("event:/UI/BubbleAppear")), ("textBubbleDisappearSound", Sound("event:/UI/BubbleDisappear")),
            ("shieldDissolveSound", Sound("event:/SFX/ShieldDissolve")), ("shieldResAlfSound", Sound("event:/SFX/ShieldRestore")));
        StandIn.Set(new GameObject("MusicManager").AddComponent<MusicManager>(), ("musicEvent", Sound("event:/Music/Level")),
            ("isMainMenu", isMainMenu));
    }

    /// <summary>The robot: a Player-tagged box with its mesh, module canvas and ground check.</summary>
    public static NewCharacterController Robot(Vector3 position)
    {
        // The box is 2 units tall, matching playerHeight below. With its centre at y 1, its bottom
        // sits on the floor's top at y 0.
        GameObject robot = Box("Robot", position, new Vector3(1f, 2f, 1f));
        robot.tag = "Player";
        var mesh = new GameObject("RobotMesh");
        // With false, the zero local position is kept, so the mesh sits at the robot rather than
        // at the world origin.
        mesh.transform.SetParent(robot.transform, false);
        mesh.AddComponent<Animator>();
        mesh.AddComponent<RobotAnimationHandler>();
        var canvas = new GameObject("ModuleCanvas");
        canvas.transform.SetParent(robot.transform, false);
        canvas.AddComponent<Canvas>();
        canvas.SetActive(false);

        var controller = robot.AddComponent<NewCharacterController>();
        controller.playerHeight = 2f;
        controller.playerWeight = 1f;
        controller.rotationSpeed = 5f;
        controller.robotMesh = mesh;
        controller.canvas = canvas;
        // One mesh object serves both as the mesh and as the object to scale.
        controller.objectToScale = mesh;
        controller.slopeLayerMask = 1 << SlopeLayer;
        controller.jumpFocre = 6f;
        controller.jumpCooldown = 0.5f;
        controller.airMultiplier = 0.4f;
        controller.maxSlopeAngle = 40f;
        StandIn.Set(controller, ("moveSpeed", 5f), ("groundDrag", 5f),
            ("onOpenModuleUI", Told("module canvas opened")), ("onCloseModuleUI", Told("module canvas closed")));

        // The trigger sits one unit below the robot's centre, which is its bottom edge. For a
        // robot at y 1, that is the floor's top at y 0.
        Box("GroundCheck", position + Vector3.down, new Vector3(0.8f, 0.2f, 0.8f), true, robot.transform).AddComponent<GroundCheck>();
        StandIn.Set(robot.AddComponent<PlayerSounds>(), ("jumpSFX", Sound("event:/SFX/Jump")),
            ("pushBoxSFX", Sound("event:/SFX/Push")), ("stepSFX", Sound("event:/SFX/Step")));
        robot.AddComponent<InteractingObject>();
        robot.AddComponent<CharacterModuleHandler>();
        robot.AddComponent<RespownObjekt>();
        return controller;
    }

    /// <summary>A door that a PathFollow lifts three units, opened by MainDoorTerminal.</summary>
    public static MainDoorTerminal Door(Vector3 position)
    {
        var closed = new GameObject("DoorClosed");
        closed.transform.position = position;
        var open = new GameObject("DoorOpen");
        // The door box is 3 tall around y 1.5, so it spans 0 to 3 when closed and 3 to 6 when
        // open.
        open.transform.position = position + Vector3.up * 3f;
        GameObject door = Box("Door", position, new Vector3(1f, 3f, 4f));
        // The points run from closed to open, so the path lifts the door.
        var follow = StandIn.Set(door.AddComponent<PathFollow>(), ("objectToMove", door.transform), ("speed", 2f),
            ("points", new[] { closed.transform, open.transform }),
            ("onStartMoving", Told("door starts moving")), ("onReachedEnd", Told("door reached its end")));
        return StandIn.Set(door.AddComponent<MainDoorTerminal>(), ("doorFollow", follow), ("password", Password));
    }

    /// <summary>A terminal whose text part starts with the text given and saves to the listener.</summary>
    public static OutsideText Terminal(Vector3 position, string startText, Action<Dictionary<string, string>> onSave,
        GlobalTextEventsSO globalEvents = null)
    {
        var saveEvent = new UnityEvent<Dictionary<string, string>>();
        saveEvent.AddListener(onSave);
        var part = StandIn.Set(new OutsideTextPart(), ("startText", startText), ("onSave", saveEvent));
        var terminal = new GameObject("Terminal");
        terminal.transform.position = position;
        // Without globalEvents, each terminal gets its own new asset, so terminals built that way
        // share no save or exit events.
        var outsideText = StandIn.Set(terminal.AddComponent<OutsideText>(),
            ("globalTextEvents", globalEvents ?? ScriptableObject.CreateInstance<GlobalTextEventsSO>()), ("part", part));
        // The 3-unit cube around x 6 spans x 4.5 to 7.5. The robot's box is half a unit wide, so
        // it first overlaps the cube once its centre passes x 4.
        GameObject trigger = Box("TerminalTrigger", position, new Vector3(3f, 3f, 3f), true, terminal.transform);
        trigger.tag = "TerminalTrigger";
        // The only valid tag is Player, the tag Robot gives its box.
        var interactableTrigger = StandIn.Set(trigger.AddComponent<InteractableTrigger>(), ("validTags", new List<string> { "Player" }));
        StandIn.Set(terminal.AddComponent<Terminal>(), ("outsideText", outsideText), ("trigger", interactableTrigger),
            ("soundToPlayWhenEntering", Sound("event:/SFX/Terminal")));
        return outsideText;
    }

    public static void Build()
    {
        Basics();
        // The floor is centred at y -0.5 and is 1 unit high, so its top is at y 0. It spans x -10
        // to 20.
        Box("Floor", new Vector3(5f, -0.5f, 0f), new Vector3(30f, 1f, 10f));
        Robot(new Vector3(0f, 1f, 0f));
        // The Door argument is built before Terminal runs, and DoorOpen is passed as the save
        // listener. DoorOpen must therefore take the variables dictionary.
        Terminal(new Vector3(6f, 1f, 0f), "Password: ", Door(new Vector3(10f, 1.5f, 0f)).DoorOpen);
    }

    /// <summary>Loads the level and slots the Jump module as the level starts.</summary>
    public static void Start()
    {
        // Build is registered before the load, so loading by name can find it.
        StandIn.AddScene("Level", Build);
        SceneManager.LoadScene("Level");
        var jump = ScriptableObject.CreateInstance<Module>();
        jump.type = modEnum.Jump;
        // Slotting a Jump module sets the controller's JumpProp to true. It also adds Jump to the
        // handler's list and raises OnModulesChanged.
        UnityEngine.Object.FindFirstObjectByType<CharacterModuleHandler>().SlotModules(true, new[] { jump });
    }
}
