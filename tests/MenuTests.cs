/*
 * Exercises the menu, scene-changing, CRT effect, in-game menu and information pop-up components.
 * It builds small scenes in code, drives input and frames through StandIn, and asserts on the
 * objects that result. MenuLevel registers two scenes and then loads "Menu". The "Menu" builder
 * wires every menu component and stores the pieces the tests inspect in the fields, and "Tutorial"
 * only counts how often it is built. Because the builder runs again on every load of "Menu", the
 * fields always point at the newest copy, which the restart test relies on. Each test calls
 * MenuLevel first, except the pop-up test, which builds its own scene.
 */
using System.Linq;
using DG.Tweening;
using Music_SFX;
using TMPro;
using TubeTV;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Frames, Hold, Scene, Parameter and RobotOnFloor are called unqualified and so come from
/// EngineTest.
/// </summary>
public class MenuTests : EngineTest
{
    /// <summary>
    /// Counts how many times the Tutorial builder has run; it stays 0 until a scene change actually
    /// loads that scene, which is how tests see when the load happened.
    /// </summary>
    private int _tutorialBuilds;
    private TMP_Text _label;
    private Image _fade;
    private MainMenueManager _menu;
    private Camera _inGame;
    private Camera _changeScene;
    private Transform _center;
    private Transform _plane;
    private RenderTexture _screenshot;
    private InGameMenueUI _inGameMenu;
    private GameObject _hud;

    /// <summary>
    /// Creates an empty transform. The parent is set before the position because
    /// SetPositionAndRotation works in world space, so the object ends up at the given position
    /// whatever its parent. For example, Plane at world z 9 under Near at z -1 ends up 10 units
    /// ahead of Near locally.
    /// </summary>
    private static Transform Spot(string name, Vector3 position, Transform parent = null)
    {
        var spot = new GameObject(name).transform;
        spot.SetParent(parent);
        spot.SetPositionAndRotation(position, Quaternion.identity);
        return spot;
    }

    /// <summary>
    /// Builds a unit box at (x, 0, 3) carrying a T whose look-at point is the box and whose move-to
    /// point is 1.5 units nearer the camera, at (x, 0, 1.5). The scene name is also the box name,
    /// which PointAt searches for. The Tutorial marker at x = -1 therefore gives (-1, 0, 1.5), the
    /// position the first test expects the camera to reach.
    /// </summary>
    private static T Marker<T>(string scene, float x) where T : ChoosAnimationhandler
    {
        GameObject marker = Level.Box(scene, new Vector3(x, 0f, 3f), Vector3.one);
        return StandIn.Set(marker.AddComponent<T>(), ("sceneToLoad", scene),
            ("lookAtPoint", marker.transform), ("moveToPoint", Spot(scene + "Point", new Vector3(x, 0f, 1.5f))));
    }

    /// <summary>A level with the menu in it, as each scene has, in menu mode or not.</summary>
    private void MenuLevel(bool mainMenuMode)
    {
        // Runs on each load of "Menu", so every field below is reassigned to the newest objects
        // after a reload.
        StandIn.AddScene("Menu", () =>
        {
            Level.Basics(mainMenuMode);
            // The in-game camera is kept at the origin, so the marker boxes at z = 3 lie straight
            // ahead and the screen points PointAt computes are predictable.
            _inGame = Camera.main;
            _inGame.transform.position = Vector3.zero;
            (_hud = new GameObject("Hud")).AddComponent<Canvas>();
            // The fade image starts fully transparent, and the tween moves towards an end value of
            // 1 over half a second; the first test checks for an alpha above 0.9. The same tween
            // is handed to both the level selector and the scene changer.
            var fade = new GameObject("Fade");
            (_fade = fade.AddComponent<Image>()).color = new Color(0f, 0f, 0f, 0f);
            var fadeAnimation = StandIn.Set(fade.AddComponent<DOTweenAnimation>(), ("endValueFloat", 1f), ("duration", 0.5f));
            _label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            // The selector writes the hovered level's name into _label; Tutorial's box is at x =
            // -1 and Level1's at x = 1.
            var select = StandIn.Set(new GameObject("Select").AddComponent<SelectLevelManager>(), ("fadeAnimation", fadeAnimation), ("tmpText", _label),
                ("scenesAnimations", new ChoosAnimationhandler[] { Marker<ChoosAnimationhandler>("Tutorial", -1f), Marker<ChoosAnimationhandler>("Level1", 1f) }));
            // Moving the exit box down from (0, 0, 3) clears the line straight ahead of the camera
            // between the two level boxes. The cursor the first test sets before PointAt can then
            // hover nothing, and the label stays empty.
            Marker<ExitDootMainMenue>("Exit", 0f).transform.position = new Vector3(0f, -2f, 3f);

            var swap = new GameObject("SwapCamera");
            _changeScene = swap.AddComponent<Camera>();
            // The swap camera starts inactive so that Camera.main is the in-game camera; the
            // main-menu test checks that the swap camera becomes Camera.main.
            swap.SetActive(false);
            Transform near = Spot("Near", new Vector3(0f, 0f, -1f));
            _plane = Spot("Plane", new Vector3(0f, 0f, 9f), near);
            // A tiny texture is enough here, because the tests only check that it is created
            // during the swap and released afterwards.
            _screenshot = new RenderTexture(8, 8, 0);
            // A durationToMidPoint of 1 is why two of the tests expect the swap camera to be at
            // Center after 61 frames.
            var change = StandIn.Set(new GameObject("Change").AddComponent<ChangeSceneManager>(), ("inGameCamera", _inGame.gameObject), ("changeSceneCamera", swap),
                ("screenShoot", StandIn.Set(new GameObject("Shot").AddComponent<ScreenShoot>(), ("_texture", _screenshot), ("inGameCamera", _inGame))),
                ("fitPlaneToCamera", StandIn.Set(_plane.gameObject.AddComponent<FitPlaneToCameraNearPlane>(), ("camera", _changeScene))),
                ("centerPoint", _center = Spot("Center", new Vector3(0f, 0f, -3f))), ("nearPlanePoint", near), ("fadeAnimation", fadeAnimation), ("durationToMidPoint", 1f));
            // isMainMenuMode decides whether the scene starts as the main menu (true) or as a
            // level that can later switch to it (false).
            _menu = StandIn.Set(new GameObject("MainMenu").AddComponent<MainMenueManager>(), ("isMainMenuMode", mainMenuMode),
                ("changeSceneManager", change), ("selectLevelManager", select));
            // A named Volume object is passed as the global volume so the TubeTV test can check,
            // by name, that disabling the effect removes it.
            StandIn.Set(new GameObject("TubeTV").AddComponent<TubeTVConfigurator>(), ("globalVolume", new GameObject("Volume")));
            var inGameMenu = new GameObject("InGameMenu");
            inGameMenu.AddComponent<Canvas>();
            // The in-game menu UI and its sound emitter share one object. ManageGameMenueAndText
            // is given that object and the emitter, which the escape test presses against.
            _inGameMenu = StandIn.Set(inGameMenu.AddComponent<InGameMenueUI>(), ("sceneHandler", new GameObject("Scenes").AddComponent<SceneHandler>()), ("mainMenue", _menu));
            StandIn.Set(new GameObject("Esc").AddComponent<ManageGameMenueAndText>(), ("_inGameMenueUI", inGameMenu),
                ("openMenuSound", StandIn.Set(inGameMenu.AddComponent<Music_SFX.SoundEmitter>(), ("fmodEvent", Level.Sound("event:/UI/Menu")))));
        });
        // Tutorial has no content; counting its builds is enough to tell when a scene change has
        // finished.
        StandIn.AddScene("Tutorial", () => _tutorialBuilds++);
        SceneManager.LoadScene("Menu");
        // One frame lets the new scene's components start before a test acts on them.
        Frames(1);
    }

    /// <summary>
    /// Puts the cursor on the screen point of the first transform with the given name. LINQ First
    /// throws if there is none, so a wrong name fails the test instead of pointing at nothing.
    /// </summary>
    private void PointAt(string marker) =>
        StandIn.Mouse = Camera.main.WorldToScreenPoint(GameObject.FindObjectsOfType<Transform>().First(t => t.name == marker).position);

    [Fact]
    public void LevelUnderTheCursorIsNamedAndAClickFliesThereAndLoadsIt()
    {
        MenuLevel(true);
        StandIn.Mouse = new Vector3(960f, 540f, 0f);
        Frames(1);
        // With nothing under the cursor, the label must be empty.
        Assert.Equal("", _label.text);
        PointAt("Tutorial");
        Frames(1);
        Assert.Equal("Tutorial", _label.text);
        StandIn.Click();
        // After 25 frames the fade is nearly opaque and the camera has reached the Tutorial
        // marker's move-to point (-1, 0, 1.5), yet the scene is not built.
        Frames(25);
        Assert.True(_fade.color.a > 0.9f);
        Assert.True(Vector3.Distance(_inGame.transform.position, new Vector3(-1f, 0f, 1.5f)) < 0.1f);
        Assert.True(Vector3.Angle(_inGame.transform.forward, new Vector3(-1f, 0f, 3f)) < 0.1f);
        Assert.Equal(0, _tutorialBuilds);
        // The scene loads only after the flight and fade; 10 more frames are needed before
        // Tutorial is built and active.
        Frames(10);
        Assert.Equal((1, "Tutorial"), (_tutorialBuilds, SceneManager.GetActiveScene().name));
    }

    [Fact]
    public void ExitDoorQuitsAfterItsFlight()
    {
        MenuLevel(true);
        PointAt("Exit");
        Frames(1);
        StandIn.Click();
        Frames(20);
        // Quitting waits for the flight: nothing is requested after 20 frames, but a quit is
        // requested after 35.
        Assert.False(StandIn.QuitRequested);
        Frames(15);
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void GoingToTheMainMenuFliesTheSwapCameraThenSwitchesToMenuMode()
    {
        MenuLevel(false);
        // Outside menu mode, the level selector is expected to be gone from the start.
        Assert.False(Object.FindFirstObjectByType<SelectLevelManager>());
        _inGameMenu.gameObject.SetActive(true);
        // LoadStartMenu switches at once: the swap camera becomes main, the screenshot texture is
        // created, no canvas remains active and the inMenu parameter is 1.
        _inGameMenu.LoadStartMenu();
        Assert.Same(_changeScene, Camera.main);
        Assert.True(_screenshot.IsCreated());
        Assert.Empty(Object.FindObjectsOfType<Canvas>());
        Assert.Equal(1f, Parameter("inMenu"));
        // The plane is expected to take the camera's near-plane shape: its width is its 1.1547
        // height times the aspect ratio.
        Assert.Equal(1.1547f * _changeScene.aspect, _plane.localScale.x, 3);
        Assert.Equal(1.1547f, _plane.localScale.z, 3);
        // After the one-second flight, the swap camera rests at Center, menu mode has brought the
        // level selector back, the change-scene manager is destroyed and the screenshot is
        // released.
        Frames(61);
        Assert.Equal(_center.position, _changeScene.transform.position);
        Assert.True(Object.FindFirstObjectByType<SelectLevelManager>());
        Assert.False(Object.FindFirstObjectByType<ChangeSceneManager>());
        Assert.False(_screenshot.IsCreated());

        // With the HUD canvas re-enabled, GoToMainMenu is expected to leave exactly one active
        // canvas.
        _hud.SetActive(true);
        _menu.GoToMainMenu();
        Assert.Single(Object.FindObjectsOfType<Canvas>());
    }

    [Fact]
    public void ChangingSceneFliesToTheCentreThenToTheLevelsMarker()
    {
        MenuLevel(false);
        // ChangeSceneCoolOutIn reaches Center after 61 frames with Tutorial still unbuilt; the
        // load follows only after 31 more frames.
        _menu.ChangeSceneCoolOutIn("Tutorial");
        Frames(61);
        Assert.Equal(_center.position, _changeScene.transform.position);
        Assert.Equal(0, _tutorialBuilds);
        Frames(31);
        Assert.Equal(1, _tutorialBuilds);
    }

    [Fact]
    public void TubeTVWritesItsDefaultsTogglesItsKeywordAndClamps()
    {
        MenuLevel(true);
        // Reads the shared material asset, so the defaults the configurator writes at start can be
        // checked directly on it.
        var material = Resources.Load<Material>("TubeTV/TubeTVEffectMat");
        Assert.Equal(40f, material.GetFloat("_NumberOfScanningLines"));
        Assert.Equal(6f, material.GetFloat("_ScanningLineIntensity"));
        Assert.True(material.GetColor(Shader.PropertyToID("_OverlayColor")) == new Color(180f / 255f, 240f / 255f, 206f / 255f, 1f / 255f));
        Assert.True(material.IsKeywordEnabled("_ENABLED") && Object.FindObjectsOfType<Transform>().Any(t => t.name == "Volume"));
        // DisableEffect both clears the keyword and removes the Volume object.
        TubeTVConfigurator.Instance.DisableEffect();
        Assert.False(material.IsKeywordEnabled("_ENABLED") || Object.FindObjectsOfType<Transform>().Any(t => t.name == "Volume"));
        // Out-of-range values are clamped: an intensity of 1.5 becomes 1, and a speed of -1
        // becomes 0.
        TubeTVConfigurator.ChangeScanningLineIntensityTo(1.5f);
        TubeTVConfigurator.ChangeScanningLineSpeedTo(-1f);
        Assert.Equal((1f, 0f), (material.GetFloat("_ScanningLineIntensity"), material.GetFloat("_ScanningLineSpeed")));
    }

    [Fact]
    public void EscapeTogglesTheInGameMenuWithItsSoundAndRestartReloads()
    {
        MenuLevel(false);
        Assert.False(_inGameMenu.gameObject.activeSelf);
        Hold(KeyCode.Escape, 1);
        Assert.True(_inGameMenu.gameObject.activeSelf);
        Hold(KeyCode.Escape, 1);
        Assert.False(_inGameMenu.gameObject.activeSelf);
        // Each toggle plays the menu sound, so two presses give two events.
        Assert.Equal(2, StandIn.Sounds.Count(s => s.Path == "event:/UI/Menu"));
        InGameMenueUI before = _inGameMenu;
        // RestartLevel reloads the scene, and the builder then reassigns _inGameMenu to a new
        // component.
        before.RestartLevel();
        Assert.NotSame(before, _inGameMenu);
        // Unity's overloaded == reports a destroyed object as null while the C# reference is still
        // set, so Assert.Null would not see the destruction.
        Assert.True(before == null);
    }

    [Fact]
    public void InfoPopUpShowsItsTextAndLineWhileThePlayerIsInside()
    {
        NewCharacterController robot = null;
        Transform canvas = null;
        Scene(() =>
        {
            // The robot starts at x = -6, outside the 2-unit trigger box at the origin; the test
            // enters the box by moving the robot there.
            robot = RobotOnFloor(new Vector3(-6f, 1f, 0f));
            Camera.main.transform.position = new Vector3(0f, 1f, -10f);
            canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;
            // The pop-up prefab holds a text child, point and line rects, and a fade tween; the
            // test expects one instance under the canvas once the robot is inside.
            var prefab = StandIn.Prefab(new GameObject("PopUp"));
            prefab.AddComponent<RectTransform>();
            var text = new GameObject("Text");
            text.transform.SetParent(prefab.transform);
            var pref = StandIn.Set(prefab.AddComponent<InformationPopUpPref>(), ("informationText", text.AddComponent<TextMeshProUGUI>()),
                ("point", Spot("Point", Vector3.zero, prefab.transform).gameObject.AddComponent<RectTransform>()),
                ("line", Spot("Line", Vector3.zero, prefab.transform).gameObject.AddComponent<RectTransform>()),
                ("fadeAnimation", StandIn.Set(prefab.AddComponent<DOTweenAnimation>(), ("endValueFloat", 1f), ("duration", 0.5f))));
            StandIn.Set(Level.Box("Info", new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f), true).AddComponent<InfomationPopUp>(), ("canvas", canvas.GetComponent<Canvas>()),
                ("uiPref", pref), ("textToDisplay", "Press E"), ("popupTra", Spot("Anchor", new Vector3(3f, 3f, 0f))));
        });
        robot.transform.position = new Vector3(0f, 1f, 0f);
        Frames(3);
        var popUp = Assert.Single(Object.FindObjectsOfType<InformationPopUpPref>());
        Assert.Same(canvas, popUp.transform.parent);
        // The pop-up is placed at the anchor's screen point, with z flattened to 0.
        Vector3 anchor = Camera.main.WorldToScreenPoint(new Vector3(3f, 3f, 0f));
        Assert.Equal(new Vector3(anchor.x, anchor.y, 0f), popUp.transform.position);
        Assert.Equal("Press E", popUp.informationText.text);
        // The line runs from the trigger box's screen point to the pop-up's point, so its centre
        // is their midpoint and its width is the distance between them.
        Vector3 start = Camera.main.WorldToScreenPoint(new Vector3(0f, 1f, 0f));
        Assert.Equal((start + popUp.point.position) / 2, popUp.line.position);
        Assert.Equal((popUp.point.position - start).magnitude, popUp.line.sizeDelta.x, 3);
        // The pop-up and its text both have an x scale of -1. Multiplied together, they give the
        // text a world x scale of +1, so it reads unmirrored inside a mirrored pop-up.
        Assert.Equal((-1f, -1f), (popUp.transform.localScale.x, popUp.informationText.rectTransform.localScale.x));
        Frames(30);
        Assert.Equal(1f, popUp.GetComponent<CanvasGroup>().alpha);

        // Leaving and entering again within a few frames replaces the pop-up: there is still
        // exactly one, but the earlier one is destroyed.
        robot.transform.position = new Vector3(-6f, 1f, 0f);
        Frames(1);
        robot.transform.position = new Vector3(0f, 1f, 0f);
        Frames(2);
        Assert.Single(Object.FindObjectsOfType<InformationPopUpPref>());
        Assert.True(popUp == null);
        Frames(30);
        // After the robot leaves, the pop-up fades out; it is part way after 15 frames and
        // destroyed within 20 more.
        robot.transform.position = new Vector3(-6f, 1f, 0f);
        Frames(15);
        Assert.InRange(Object.FindFirstObjectByType<CanvasGroup>().alpha, 0.01f, 0.99f);
        Frames(20);
        Assert.Empty(Object.FindObjectsOfType<InformationPopUpPref>());
    }
}
