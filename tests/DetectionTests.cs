/*
 * Checks detection and game-over behaviour by building a scene around a robot on a floor, moving
 * the robot by setting its transform between frames, and reading sprites, eye direction, image
 * alpha, vignette values and FMOD parameters. Locals captured by each scene builder are assigned
 * while the scene loads and read only after Scene returns.
 */
using GameOver;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class DetectionTests : EngineTest
{
    private NewCharacterController _robot;

    /// <summary>
    /// Runs inside the builder, so _robot already exists when more runs and can be put into
    /// component fields.
    /// </summary>
    private void RobotScene(System.Action more)
    {
        Scene(() =>
        {
            _robot = RobotOnFloor(new Vector3(0f, 1f, 0f));
            more();
        });
    }

    private static Image Picture(string name, Transform parent = null)
    {
        var image = new GameObject(name).AddComponent<Image>();
        image.transform.SetParent(parent);
        return image;
    }

    [Fact]
    public void DetectionWallReportsSeenOutsideItsTriggerToTheIconAndTheEye()
    {
        DetectionWall wall = null;
        All_Detect icon = null;
        EyeSubs eye = null;
        var (seen, notSeen) = (new Sprite(), new Sprite());
        RobotScene(() =>
        {
            // Taking (8, 1, 0) as centre and 3 as size, the wall spans x 6.5 to 9.5, so the robot
            // at x 0 or 1 is outside it and at x 8 inside.
            wall = Level.Box("Wall", new Vector3(8f, 1f, 0f), new Vector3(3f, 3f, 3f), true).AddComponent<DetectionWall>();
            Image display = Picture("Icon");
            Picture("Indicator", display.transform);
            icon = StandIn.Set(display.gameObject.AddComponent<All_Detect>(), ("detects", new System.Collections.Generic.List<DetectionWall> { wall }));
            (icon.SeenSprite, icon.NotSeenSprite) = (seen, notSeen);
            eye = new GameObject("Eye").AddComponent<EyeSubs>();
            eye.transform.position = new Vector3(0f, 3f, -6f);
            (eye.lookers, eye.lookAt, eye.timeUntilReset) = (new System.Collections.Generic.List<DetectionWall> { wall }, _robot.gameObject, 0.5f);
        });
        Frames(2);
        Assert.Same(seen, icon.display.sprite);
        _robot.transform.position = new Vector3(1f, 1f, 0f);
        Frames(1);
        // The eye at (0, 3, -6) must face the robot's new spot within 0.1 degrees after a single
        // frame.
        Assert.InRange(Vector3.Angle(eye.transform.forward, _robot.transform.position - eye.transform.position), 0f, 0.1f);

        _robot.transform.position = new Vector3(8f, 1f, 0f);
        Frames(1);
        Assert.Same(notSeen, icon.display.sprite);
        Frames(240);
        // 240 frames, far past the timeUntilReset of 0.5, must bring the eye back to world forward
        // within 1 degree.
        Assert.InRange(Vector3.Angle(eye.transform.forward, Vector3.forward), 0f, 1f);

        _robot.transform.position = new Vector3(0f, 1f, 0f);
        Frames(2);
        Assert.Same(seen, icon.display.sprite);
        // seenAt is the last direction in which the robot was seen, and the eye must still face it
        // 15 frames after the robot hides, a span kept below timeUntilReset.
        Vector3 seenAt = _robot.transform.position - eye.transform.position;
        _robot.transform.position = new Vector3(8f, 1f, 0f);
        Frames(15);
        Assert.InRange(Vector3.Angle(eye.transform.forward, seenAt), 0f, 0.1f);
        icon.OnDetect(true);
        Assert.Same(icon.detection, icon.canBeDetectedImage.sprite);
    }

    [Fact]
    public void EyeTurnsOnlyTowardTargetsWithinMaxAngleOfItsRest()
    {
        EyeSubs eye = null;
        RobotScene(() =>
        {
            var wall = Level.Box("Wall", new Vector3(20f, 1f, 0f), new Vector3(3f, 3f, 3f), true).AddComponent<DetectionWall>();
            eye = new GameObject("Eye").AddComponent<EyeSubs>();
            // From (-10, 1, -1) the robot at (0, 1, 0) lies along (10, 0, 1), about 84 degrees off
            // forward and beyond maxAngle 30, so the eye must stay at exactly forward.
            eye.transform.position = new Vector3(-10f, 1f, -1f);
            (eye.lookers, eye.lookAt, eye.maxAngle) = (new System.Collections.Generic.List<DetectionWall> { wall }, _robot.gameObject, 30f);
        });
        Frames(2);
        Assert.Equal(Vector3.forward, eye.transform.forward);
    }

    [Fact]
    public void CanBeSeenStartsTheGameOverOnlyWhenAllowed()
    {
        Image black = null;
        CanBeSeen canBeSeen = null;
        RobotScene(() =>
        {
            black = Picture("Black");
            var eyeFade = StandIn.Set(new GameObject("GameOver").AddComponent<EyeFade>(), ("blackFadeImage", black),
                ("eyeImage", Picture("Eye").transform), ("playerRespownObject", _robot.GetComponent<RespownObjekt>()));
            canBeSeen = StandIn.Set(new GameObject("Seen").AddComponent<CanBeSeen>(), ("eyefade", eyeFade));
        });
        // Before SetCanBeSeen(true), this call must start nothing, so the black image stays at
        // alpha 0.
        canBeSeen.ResetIfCanBeSeen(true);
        Frames(30);
        Assert.Equal(0f, black.color.a);
        canBeSeen.SetCanBeSeen(true);
        canBeSeen.ResetIfCanBeSeen(true);
        Frames(30);
        Assert.True(black.color.a > 0.3f);
    }

    [Fact]
    public void VisionRaysSeeTheRobotUntilBlockedAndTheVignetteAndMusicFollow()
    {
        VisionRays rays = null;
        Vignette vignette = null;
        GameObject cone = null;
        RobotScene(() =>
        {
            var volume = new GameObject("Volume").AddComponent<Volume>();
            volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
            vignette = volume.profile.Add<Vignette>();
            var changer = new GameObject("Vignette").AddComponent<VignetteChanger>();
            (changer.volume, changer.time, changer.seenColor, changer.seenIntensity) = (volume, 1f, Color.red, 0.5f);
            var origin = new GameObject("RayOrigin");
            origin.transform.position = new Vector3(0f, 1f, -6f);
            // The mask (1 << 0) | (1 << 9) is 513, covering layers 0 and 9, so the crate later put
            // on layer 9 can block the ray from (0, 1, -6).
            rays = StandIn.Set(new GameObject("Rays").AddComponent<VisionRays>(), ("rayPositions", new System.Collections.Generic.List<Transform> { origin.transform }),
                ("positionsToTrack", new System.Collections.Generic.List<Transform> { _robot.transform }), ("layerMask", (LayerMask)((1 << 0) | (1 << 9))));
            rays.OnSeenChanged.AddListener(changer.SetVignette);
            cone = Level.Box("Cone", new Vector3(0f, 1f, 0f), new Vector3(3f, 3f, 3f), true);
            StandIn.Set(cone.AddComponent<EnterVisionCone>(), ("visionRays", rays));
            // The cone around the robot stays off until the last step, which checks that inside it
            // the robot counts as not hidden even while the crate still blocks the ray.
            cone.SetActive(false);
        });
        Frames(70);
        Assert.True(vignette.color.value == Color.red);
        Assert.Equal(0.5f, vignette.intensity.value, 1);
        Assert.Equal(0f, Parameter("playerHidden"));

        // At z -3 the crate sits on the line from the ray origin at z -6 to the robot at z 0, and
        // once it is there the vignette colour must fall back to default(Color), which is all
        // zeros.
        Level.Box("Crate", new Vector3(0f, 1f, -3f), new Vector3(1f, 1f, 1f)).layer = 9;
        Frames(70);
        Assert.True(vignette.color.value == default(Color));
        Assert.Equal(1f, Parameter("playerHidden"));

        cone.SetActive(true);
        Frames(2);
        Assert.Equal(0f, Parameter("playerHidden"));
    }

    [Fact]
    public void GameOverDimsShowsTheEyeRespawnsTheRobotAndClears()
    {
        Image black = null;
        RectTransform eye = null;
        EyeFade eyeFade = null;
        RobotScene(() =>
        {
            black = Picture("Black");
            eye = (RectTransform)Picture("Eye").transform;
            eye.localPosition = new Vector3(0f, -400f, 0f);
            eyeFade = StandIn.Set(new GameObject("GameOver").AddComponent<EyeFade>(), ("blackFadeImage", black),
                ("eyeImage", eye), ("playerRespownObject", _robot.GetComponent<RespownObjekt>()));
        });
        Frames(1);
        // Moving and pushing the robot first makes the respawn visible, since afterwards both its
        // x and its x velocity must be 0, as at the start.
        _robot.transform.position = new Vector3(3f, 1f, 0f);
        _robot.GetComponent<Rigidbody>().velocity = new Vector3(2f, 0f, 0f);
        eyeFade.FadeToEye();
        // 61 frames take the black image to alpha 0.9 and the eye from y -400 to 0, 120 more
        // respawn the robot and lower the eye again, and a final 61 clear the black.
        Frames(61);
        Assert.Equal(0.9f, black.color.a, 3);
        Assert.Equal(0f, eye.localPosition.y, 3);
        Frames(120);
        Assert.Equal((0f, 0f), (_robot.transform.position.x, _robot.GetComponent<Rigidbody>().velocity.x));
        Assert.Equal(-400f, eye.localPosition.y, 3);
        Frames(61);
        Assert.Equal(0f, black.color.a, 3);
    }
}
