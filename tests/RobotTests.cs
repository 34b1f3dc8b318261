/*
 * Drives the robot controller and the older character movement components through key presses and
 * frames. It checks speed, facing, jumping, slope gravity, the module canvas, terminal use,
 * modules, skill points and slider layout. RobotScene hooks Level.Report into _told, builds a
 * robot on the floor at (0, 1, 0), runs any extra setup, and lets three frames pass so the robot
 * is grounded. Body and Modules look up components on that robot each time they are read. Module
 * wraps one module asset so it can be slotted and unslotted. Some tests build their own scene
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PuzzleElements.Terminal_;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RobotTests : EngineTest
{
    private NewCharacterController _robot;
    private readonly List<string> _told = new List<string>();

    /// <summary>
    /// Looked up on each use rather than cached.
    /// </summary>
    private Rigidbody Body => _robot.GetComponent<Rigidbody>();
    private CharacterModuleHandler Modules => _robot.GetComponent<CharacterModuleHandler>();

    private void RobotScene(Action more = null)
    {
        Level.Report = _told.Add;
        Scene(() =>
        {
            _robot = RobotOnFloor(new Vector3(0f, 1f, 0f));
            more?.Invoke();
        });
        Frames(3);
    }

    /// <summary>
    /// One Module asset of the given type and value, in a one-element array as SlotModules takes
    /// it; unslotting the same array undoes its effect.
    /// </summary>
    private static Module[] Module(modEnum type, float value = 0f) => new[] { Asset<Module>(("type", type), ("value", value)) };

    [Fact]
    public void RobotWalksTurnsToTheMoveAndJumpsWithTheJumpModule()
    {
        RobotScene();
        Assert.True(_robot.grounded);
        float fastest = 0f;
        StandIn.Press(KeyCode.D);
        // Tracks the top speed over 60 frames of holding D; it is expected to level off at 5.
        for (int i = 0; i < 60; i++)
        {
            StandIn.Frame();
            fastest = Math.Max(fastest, Body.velocity.magnitude);
        }
        StandIn.Release(KeyCode.D);
        Assert.True(_robot.transform.position.x > 3f);
        Assert.InRange(fastest, 4.9f, 5.0001f);
        // The mesh turns to face +x, the direction of travel, and the animator's MoveSpeed reaches
        // 1.
        Assert.Equal(1f, _robot.robotMesh.transform.forward.x, 3);
        var animator = _robot.GetComponentInChildren<Animator>();
        Assert.Equal(1f, animator.GetFloat("MoveSpeed"), 2);

        // Space jumps only once the jump module is slotted.
        Modules.SlotModules(true, Module(modEnum.Jump));
        Vector3 takeOff = _robot.transform.position;
        Hold(KeyCode.Space, 1);
        Frames(15);
        Assert.True(_robot.transform.position.y > 1.8f);
        Assert.True(animator.GetBool("Jumping") && animator.GetBool("IsInAir"));
        // The jump sound plays within 0.2 of the take-off point, and the land sound plays at floor
        // height once the robot is grounded again.
        Assert.InRange(Vector3.Distance(takeOff, StandIn.Sounds.Single(s => s.Path == "event:/SFX/Jump").Position), 0f, 0.2f);
        Assert.True(FramesUntil(() => _robot.grounded));
        Assert.InRange(StandIn.Sounds.Single(s => s.Path == "event:/SFX/Land").Position.y, 1f, 1.2f);
    }

    [Fact]
    public void SpaceJumpsOnlyWithTheJumpModuleAndOncePerCooldown()
    {
        RobotScene();
        // Without the jump module, Space leaves the height at 1.
        Hold(KeyCode.Space, 1);
        Frames(10);
        Assert.Equal(1f, _robot.transform.position.y, 2);

        Modules.SlotModules(true, Module(modEnum.Jump));
        // Two presses in a row give a single jump; once the robot has landed, a new press jumps at
        // once.
        Hold(KeyCode.Space, 1);
        Hold(KeyCode.Space, 1);
        Frames(120);
        Assert.Single(StandIn.Sounds, s => s.Path == "event:/SFX/Jump");
        Assert.True(_robot.grounded);
        Hold(KeyCode.Space, 1);
        Assert.Equal(2, StandIn.Sounds.Count(s => s.Path == "event:/SFX/Jump"));
    }

    [Fact]
    public void WMovesAlongTheRobotsForward()
    {
        RobotScene();
        // A 90-degree yaw turns the robot's forward from +z to +x, so W moves it along x and not
        // z.
        _robot.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Hold(KeyCode.W, 30);
        Assert.True(_robot.transform.position.x > 1f);
        Assert.Equal(0f, _robot.transform.position.z, 2);
    }

    [Fact]
    public void GravityIsOffOnlyWhileStandingOnASlope()
    {
        RobotScene();
        Assert.True(Body.useGravity);
        // A slope-layer box tilted 15 degrees under the robot is expected to switch its gravity
        // off.
        GameObject slope = Level.Box("Slope", new Vector3(0f, -0.4f, 0f), new Vector3(6f, 1f, 6f));
        slope.layer = Level.SlopeLayer;
        slope.transform.rotation = Quaternion.Euler(0f, 0f, 15f);
        Frames(5);
        Assert.False(Body.useGravity);
    }

    [Fact]
    public void QOpensAndClosesTheModuleCanvasWithItsEvents()
    {
        RobotScene();
        // Each Q press toggles the module canvas and reports the matching event.
        Hold(KeyCode.Q, 1);
        Assert.True(_robot.canvas.activeSelf);
        Hold(KeyCode.Q, 1);
        Assert.False(_robot.canvas.activeSelf);
        Assert.Equal(new[] { "module canvas opened", "module canvas closed" }, _told);
    }

    [Fact]
    public void EInteractsWithTheTerminalInRangeOnlyWhileGrounded()
    {
        // The terminal sits at the robot's spot, and the robot is lifted to y = 4 so it is in the
        // air for the first press.
        RobotScene(() => Level.Terminal(new Vector3(0f, 1f, 0f), "Password: ", _ => { }));
        _robot.transform.position = new Vector3(0f, 4f, 0f);
        // The terminal is made the robot's interactable directly, not through a trigger.
        _robot.GetComponent<InteractingObject>().SetInteractable(UnityEngine.Object.FindFirstObjectByType<PuzzleElements.Terminal_.Terminal>());
        Hold(KeyCode.E, 1);
        Assert.DoesNotContain(StandIn.Sounds, s => s.Path == "event:/SFX/Terminal");
        Frames(60);
        // After falling back to the floor, the same key plays the terminal sound.
        Hold(KeyCode.E, 1);
        Assert.Contains(StandIn.Sounds, s => s.Path == "event:/SFX/Terminal");
    }

    [Fact]
    public void ModulesSetTheRobotsStatsAndTheMusicAndRestoreThemWhenUnslotted()
    {
        RobotScene();
        List<modEnum> slotted = null;
        Modules.OnModulesChanged += list => slotted = list;
        Module[] speed = Module(modEnum.Speed, 12f);
        Modules.SlotModules(true, speed);
        // A speed module with value 12 sets SpeedProp to 12 and moduleSpeedUp to 1; unslotting
        // restores 5 and 0.
        Assert.Equal((12f, 1f), (_robot.SpeedProp, Parameter("moduleSpeedUp")));
        Assert.Equal(new[] { modEnum.Speed }, slotted);
        Modules.SlotModules(false, speed);
        Assert.Equal((5f, 0f), (_robot.SpeedProp, Parameter("moduleSpeedUp")));

        Modules.SlotModules(true, Module(modEnum.Weight, 3f));
        Modules.SlotModules(true, Module(modEnum.Jump));
        Assert.Equal((3f, 1f, 1f), (_robot.WeightProp, Parameter("moduleStrong"), Parameter("moduleJump")));
        Module[] small = Module(modEnum.Height, 0.5f);
        // A height value of 0.5 sets moduleSize to 2, while a value of 1.5 sets it to 0.
        Modules.SlotModules(true, small);
        Assert.Equal((0.5f, 2f), (_robot.SizeProp, Parameter("moduleSize")));
        Modules.SlotModules(false, small);
        Modules.SlotModules(true, Module(modEnum.Height, 1.5f));
        Assert.Equal((1.5f, 0f), (_robot.SizeProp, Parameter("moduleSize")));
    }

    [Fact]
    public void SideScrollerMovesAlongXOnlyAndJumpsOncePerCooldown()
    {
        CharMovement2 mover = null;
        Scene(() =>
        {
            Floor();
            GameObject body = Level.Box("Mover", new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f));
            body.AddComponent<Rigidbody>();
            body.AddComponent<CollisionDataRetriever>();
            mover = body.AddComponent<CharMovement2>();
            (mover.moveSpeed, mover.groundDrag, mover.jumpForce, mover.jumpCooldown, mover.airMultiplier) = (4f, 5f, 4f, 3f, 0.4f);
        });
        Frames(3);
        Assert.True(mover.GetComponent<CollisionDataRetriever>().OnGround);
        // D and W stay pressed. The x velocity settles at the move speed of 4 and z stays 0,
        // because this mover ignores W.
        StandIn.Press(KeyCode.D);
        StandIn.Press(KeyCode.W);
        Frames(60);
        Assert.InRange(mover.GetComponent<Rigidbody>().velocity.x, 3.9f, 4.0001f);
        Assert.Equal(0f, mover.transform.position.z, 3);

        Hold(KeyCode.Space, 1);
        Frames(5);
        Assert.True(mover.transform.position.y > 1.2f);
        // A press 65 frames after the first jump falls inside the cooldown and does nothing; after
        // 125 more frames a press jumps again.
        Frames(60);
        Hold(KeyCode.Space, 1);
        Frames(5);
        Assert.Equal(1f, mover.transform.position.y, 2);
        Frames(120);
        Hold(KeyCode.Space, 1);
        Frames(5);
        Assert.True(mover.transform.position.y > 1.2f);
    }

    [Fact]
    public void SkillPointsAreSpentAndRefundedWithinBudgetAndRange()
    {
        var sliders = new Slider[4];
        CharacterMovement movement = null;
        TextMeshProUGUI text = null;
        int builds = 0;
        Scene(() =>
        {
            // Counts scene builds; the count reaches 2 when the scene reloads at the end.
            builds++;
            Floor();
            GameObject body = Level.Box("Robot", new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f));
            body.tag = "Player";
            body.AddComponent<CollisionDataRetriever>();
            movement = body.AddComponent<CharacterMovement>();
            movement.objectToScale = body;
            // The detection wall is 30 wide and centred on the origin, spanning x from -15 to 15.
            var wall = Level.Box("Wall", new Vector3(0f, 1f, 0f), new Vector3(30f, 4f, 4f), true).AddComponent<DetectionWall>();
            // Slider levels 0, 1 and 2 pick these entries by index.
            var speeds = new List<CharacterStatChanger.SpeedInfo>
            {
                new CharacterStatChanger.SpeedInfo { speedValue = 4f, groundAcceleration = 35f, airAcceleration = 20f },
                new CharacterStatChanger.SpeedInfo { speedValue = 6f, groundAcceleration = 45f, airAcceleration = 25f },
                new CharacterStatChanger.SpeedInfo { speedValue = 8f, groundAcceleration = 55f, airAcceleration = 30f }
            };
            var jumps = new List<CharacterStatChanger.JumpInfo> { new CharacterStatChanger.JumpInfo(), new CharacterStatChanger.JumpInfo { jumpHeight = 4f } };
            // Two skill points to spend; weight changes by 1.5 and size by 0.5 per level.
            var changer = StandIn.Set(new GameObject("Stats").AddComponent<CharacterStatChanger>(), ("speedInfo", speeds), ("jumpInfo", jumps),
                ("characterMovement", movement), ("skillPoints", 2), ("maxWeightLevel", 2), ("weightLevelIncrease", 1.5f),
                ("maxSizeLevel", 1), ("sizeLevelIncrease", 0.5f), ("detectionWall", wall));
            for (int i = 0; i < 4; i++)
            {
                sliders[i] = new GameObject("Slider" + i).AddComponent<Slider>();
            }
            text = new GameObject("Points").AddComponent<TextMeshProUGUI>();
            StandIn.Set(new GameObject("UI").AddComponent<UIStatChangeHandler>(), ("characterStatChanger", changer), ("skillpointsText", text),
                ("speedSlider", sliders[0]), ("jumpSlider", sliders[1]), ("weightSlider", sliders[2]), ("sizeSlider", sliders[3]));
        });
        Frames(2);
        // Level 2 costs both points and applies the third entry: speed 8 with accelerations 55 and
        // 30.
        sliders[0].value = 2;
        Frames(2);
        Assert.Equal((8f, 55f, 30f), (movement.speed, movement.maxAcc, movement.maxAirAcc));
        Assert.Equal("Skillpoints: 0", text.text);
        // With no points left, the jump slider is pushed back to 0.
        sliders[1].value = 1;
        Frames(1);
        Assert.Equal(0f, sliders[1].value);
        // Dropping speed to level 1 refunds one point, and the robot then runs at 6.
        sliders[0].value = 1;
        Frames(2);
        Assert.Equal("Skillpoints: 1", text.text);
        Hold(KeyCode.D, 60);
        Assert.Equal(6f, movement.GetComponent<Rigidbody>().velocity.x, 2);
        sliders[0].value = 0;
        // Weight level -2 gives 1 + (-2 × 1.5) = -2.
        sliders[2].value = -2;
        Frames(1);
        Assert.Equal(1f - 2f * 1.5f, movement.weight);
        sliders[2].value = 0;
        // Size level 1 gives a y scale of 1 + 0.5 = 1.5.
        sliders[3].value = 1;
        Frames(1);
        Assert.Equal(1.5f, movement.objectToScale.transform.localScale.y);

        // At x = 18 the robot is past the wall's edge at 15; changing its size there reloads the
        // scene.
        movement.transform.position = new Vector3(18f, 1f, 0f);
        Frames(2);
        sliders[3].value = 0;
        Frames(1);
        Assert.Equal(2, builds);
    }

    [Fact]
    public void CharacterMovementJumpsToItsHeightAndLowerWhenSpaceIsLetGo()
    {
        CharacterMovement movement = null;
        Scene(() =>
        {
            Floor();
            GameObject body = Level.Box("Robot", new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f));
            body.AddComponent<CollisionDataRetriever>();
            movement = body.AddComponent<CharacterMovement>();
        });
        // Presses Space, releases it after the frame whose index equals held, and returns the
        // highest rise above the start height over 60 frames. With held = 60, the release never
        // happens inside the loop.
        float Peak(int held)
        {
            Frames(60);
            float peak = 0f;
            StandIn.Press(KeyCode.Space);
            for (int i = 0; i < 60; i++)
            {
                StandIn.Frame();
                if (i == held)
                {
                    StandIn.Release(KeyCode.Space);
                }
                peak = Math.Max(peak, movement.transform.position.y - 1f);
            }
            return peak;
        }
        // Holding Space is expected to rise about 2 units, and releasing it after one frame about
        // half that.
        Assert.InRange(Peak(60), 1.9f, 2.05f);
        Assert.InRange(Peak(0), 0.9f, 1.05f);
    }

    [Fact]
    public void SliderPointsAreLaidOutOverTheParentAndRecoloured()
    {
        RectTransform pointsParent = null;
        Slider slider = null;
        Scene(() =>
        {
            pointsParent = new GameObject("Points").AddComponent<RectTransform>();
            // The five points for the range -2 to 2 are spread over the 100-wide parent at 0, 25,
            // 50, 75 and 100.
            pointsParent.sizeDelta = new Vector2(100f, 10f);
            var point = StandIn.Prefab(new GameObject("Point")).AddComponent<Image>();
            slider = new GameObject("Slider").AddComponent<Slider>();
            (slider.minValue, slider.maxValue) = (-2f, 2f);
            slider.fillRect = new GameObject("Fill").AddComponent<RectTransform>();
            slider.handleRect = new GameObject("Handle").AddComponent<RectTransform>();
            slider.gameObject.AddComponent<PanelUI>();
            StandIn.Set(slider.gameObject.AddComponent<SliderHandler>(), ("pointImagePref", point.transform), ("pointsParent", pointsParent),
                ("isMiddleSlider", true), ("startColor", Color.green), ("notEnoughPointsColor", Color.red));
        });
        Frames(1);
        Image[] points = pointsParent.GetComponentsInChildren(typeof(Image)).Cast<Image>().ToArray();
        Assert.Equal(new[] { 0f, 25f, 50f, 75f, 100f }, points.Select(p => p.transform.localPosition.x));
        Assert.All(points, p => Assert.True(p.color == Color.green));
        // As a middle slider, the fill starts from the centre at 0.5. A value of 2 fills 0.5 to 1,
        // and -2 fills 0 to 0.5, also after the object is disabled and re-enabled.
        Assert.Equal((0.5f, 0.5f), (slider.fillRect.anchorMin.x, slider.fillRect.anchorMax.x));
        slider.value = 2f;
        Assert.Equal((0.5f, 1f), (slider.fillRect.anchorMin.x, slider.fillRect.anchorMax.x));
        slider.gameObject.SetActive(false);
        slider.gameObject.SetActive(true);
        slider.value = -2f;
        Assert.Equal((0f, 0.5f), (slider.fillRect.anchorMin.x, slider.fillRect.anchorMax.x));

        // Sending the message recolours every point with the not-enough-points colour.
        slider.SendMessage("SetAllPointsToNotEnoughPoints");
        Assert.All(points, p => Assert.True(p.color == Color.red));
    }
}
