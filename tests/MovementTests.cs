/*
 * Checks how the hero moves on the Game scene: walking and sprinting, the orbit camera, jumping,
 * jump hits, flying, falling and climbing walls and roofs. It also covers the web shot, which
 * flies to a wall, pulls a citizen or misses. Tests place the hero and plain box colliders, then
 * drive the hero through the HUD joystick and buttons, animation-event messages and engine time.
 * Activities are components on the hero, and Is<T> requires exactly one of them. Boxes on layer 9
 * act as climbable walls here, while default-layer boxes do not.
 */
using System;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static SceneKit;

// The hero's movement jobs on the Game scene, driven by the HUD stick and buttons.
public class MovementTests : GameTest
{
    private static GameObject Hero => Find("Hero");
    private static Transform Me => Hero.transform;
    private static Animator Anim => Hero.GetComponent<Animator>();
    private static Rigidbody Body => Hero.GetComponent<Rigidbody>();
    private static LineRenderer Line => Hero.GetComponentInChildren<LineRenderer>(true);
    private static Transform Cam => Camera.main.transform;
    private static float Fov => Camera.main.fieldOfView;
    private static float Speed => Anim.GetFloat("Speed");
    private static bool Grounded => Hero.GetComponent<MovementController>().IsGrounded;

    // Menu, then Game, as a player starts; the hero placed, over a ground box unless left out.
    private static void Game(Vector3 heroAt, bool ground = true)
    {
        // The hero is moved before the first Game step, so it starts at the given spot.
        Engine.LoadScene("Menu");
        Engine.Step(2);
        Engine.LoadScene("Game");
        Me.position = heroAt;
        // The ground box's top face lies at y 0.
        if (ground) Box(new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
        Engine.Step();
    }

    private static GameObject Box(Vector3 at, Vector3 size, int layer = 0)
    {
        var go = new GameObject("Box") { layer = layer };
        go.transform.position = at;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    private static void Press(string button)
    {
        EventSystem.PointerDown(Find(button));
        Engine.Step();
        EventSystem.PointerUp(Find(button));
    }

    private static void Stick(float h, float v, string name = "Joystick")
    {
        var stick = Find<SimpleJoystick>(name);
        // Releasing first clears any earlier drag, so each call sets a fresh deflection; a value
        // of 1 drags 50 units.
        stick.OnPointerUp(null);
        stick.OnPointerDown(new PointerEventData(null));
        stick.OnDrag(new PointerEventData(null) { position = new Vector2(h * 50, v * 50) });
    }

    private static void Until(Func<bool> done, float seconds = 5)
    {
        // Steps at most seconds / fixedDeltaTime frames and stops early once done holds; the
        // assert fails if time runs out first.
        for (int i = 0; i < seconds / Time.fixedDeltaTime && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    /// <summary>
    /// True only when the hero holds exactly one activity component and that component is T.
    /// </summary>
    private static bool Is<T>() where T : ActivityBase => Hero.GetComponent<T>() && Hero.GetComponents<ActivityBase>().Length == 1;
    private static bool Triggered(string name) => Anim.TriggerLog.Contains(Animator.StringToHash(name));
    private static bool Playing(string sound) => Find<AudioSource>(sound).isPlaying;
    /// <summary>
    /// The HUD field may hold a GameObject or a component; either way, the active flag of its
    /// object is read.
    /// </summary>
    private static bool Shown(string hud) => (Get<object>(UiManager.Instance, hud) as GameObject ?? Get<Component>(UiManager.Instance, hud).gameObject).activeSelf;

    [Fact]
    public void WalkTurnsToTheStickThenSprintsAndStops()
    {
        Game(Vector3.zero);
        // A right deflection turns the hero to a yaw of about 90 and walks at a speed up to 1,
        // with the field of view at 60.
        Stick(1, 0);
        Engine.Run(1.5f);
        Assert.InRange(Me.eulerAngles.y, 88, 90);
        Assert.True(Speed > 0.8f && Speed <= 1 && Fov == 60);
        // Held for 3.5 seconds, the walk becomes a sprint above 1.1 and the field of view widens
        // past 65.
        Engine.Run(2);
        Assert.True(Speed > 1.1f && Speed <= 2 && Fov > 65);
        Stick(0, 0);
        Engine.Run(2);
        Assert.True(Speed < 0.05f);
        float fov = Fov;
        // Starting again narrows the view from where the stop left it.
        Stick(1, 0);
        Engine.Run(0.5f);
        Assert.True(Fov < fov && Speed < 1);
    }

    [Fact]
    public void OrbitCameraTurnsWithTheLookStickFollowsTheHeroAndLeadsTheWalk()
    {
        Game(Vector3.zero);
        // With sensitivity 1.5, 0.6 seconds of up-right look ends at pitch 330 and yaw 90.
        PlayerData.LookSenseMulti = 1.5f;
        Stick(1, 1, "LookJoystick");
        Engine.Run(0.6f);
        Stick(0, 0, "LookJoystick");
        Assert.True(Cam.eulerAngles == new Vector3(330, 90, 0));
        var offset = Cam.position - Me.position;
        // Moving the hero moves the camera by the same amount within one step.
        Me.position = new Vector3(10, 0, 5);
        Engine.Step();
        Assert.True(Cam.position - Me.position == offset);
        // Forward on the move stick walks along the camera's yaw.
        Stick(0, 1);
        Engine.Run(1.5f);
        Assert.InRange(Me.eulerAngles.y, 88, 90);
    }

    [Fact]
    public void OrbitCameraPullsInBehindAWall()
    {
        Game(Vector3.zero);
        // The camera rests 3 units behind the hero, and a wall at z -2 pulls it in to -1.
        Assert.Equal(-3, Cam.position.z, 1);
        Box(new Vector3(0, 1.5f, -2), new Vector3(10, 10, 0.5f));
        Engine.Run(1);
        Assert.Equal(-1, Cam.position.z, 1);
    }

    [Fact]
    public void JumpWorksOnlyOnTheGround()
    {
        // Placed 1 unit above the ground, the hero is airborne, and jump is ignored until it
        // lands.
        Game(new Vector3(0, 1, 0));
        Assert.False(Grounded);
        Press("JumpButton");
        Assert.False(Anim.GetBool("Jump") || Playing("Jump"));
        Until(() => Grounded);
        Press("JumpButton");
        Assert.True(Anim.GetBool("Jump") && Playing("Jump"));
    }

    [Fact]
    public void JumpHitShowsTheAttackColliderUnlessAClimbCancelsIt()
    {
        Game(Vector3.zero);
        var attack = Find("JumpAttackCollider");
        Func<int> effects = () => Engine.Objects.Count(g => g.name.StartsWith("JumpHitEffect"));
        // Starts the jump hit as the animation event would. The attack collider turns on between
        // 0.76 and 0.8 seconds with the landing sound and one effect, is off again by 0.86, and
        // the effect is gone 0.5 seconds later.
        Hero.SendMessage("StartJumpHit");
        Engine.Run(0.76f);
        Assert.False(attack.activeSelf || Playing("Landing"));
        Engine.Run(0.04f);
        Assert.True(attack.activeSelf && Playing("Landing") && effects() == 1);
        Engine.Run(0.06f);
        Assert.False(attack.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(0, effects());
        // A climb wall beside the airborne hero turns the jump hit into a climb, with no attack
        // and no effect.
        Box(new Vector3(0, 5, 1.3f), new Vector3(4, 20, 1), 9);
        Hero.SendMessage("StartJumpHit");
        Me.position = new Vector3(0, 5, 0);
        Engine.Run(1);
        Assert.True(Is<ClimbActivity>() && !attack.activeSelf && effects() == 0);
    }

    [Fact]
    public void FlyFliesAlongTheCameraAndCountsFlightTime()
    {
        Game(Vector3.zero);
        var wings = Me.Find("Wings").GetComponent<Animator>();
        // Fly turns off gravity, shows the wings and leaves only the fly button visible among fly,
        // jump and web.
        Press("FlyButton");
        Assert.True(Is<FlyActivity>() && !Body.useGravity && Anim.GetBool("Fly"));
        Assert.True(wings.gameObject.activeSelf && wings.IsTriggerSet("WingsOn"));
        Assert.True(Shown("_flyButton") && !Shown("_jumpButton") && !Shown("_webButton"));
        // Looking up for a second ends at pitch 300, and the move stick then drives the velocity
        // along the camera's forward.
        Stick(0, 1, "LookJoystick");
        Engine.Run(1);
        Assert.Equal(300, Cam.eulerAngles.x, 1);
        Stick(0, 1);
        Engine.Run(0.3f);
        Assert.True(Vector3.Angle(Body.velocity, Cam.forward) < 1);
        Press("FlyButton");
        Assert.True(Is<NormalActivity>() && Body.useGravity && !Anim.GetBool("Fly") && wings.IsTriggerSet("WingsOff"));
        // Destroying the analytic manager reports the flight, shorter than ten seconds, in the 1-9
        // bucket.
        UnityEngine.Object.Destroy(AnalyticManager.Instance.gameObject);
        Engine.Step();
        Assert.Equal("1-9", AppMetrica.Instance.Events.Single(e => e.Name == "Fly session time").Parameters["Fly time"]);
    }

    [Fact]
    public void ALongDropFallsAndLands()
    {
        // A 30-unit drop starts the fall activity; Air is set to loop so that its stop on landing
        // can be seen.
        Game(new Vector3(0, 30, 0));
        Find<AudioSource>("Air").loop = true;
        Stick(1, 0);
        Engine.Step(2);
        Assert.True(Is<FallActivity>() && Triggered("Fall") && Playing("Air"));
        Assert.True(Shown("_fallEffect") && Shown("_webButton") && !Shown("_jumpButton") && Shown("_aim"));
        // Web fires no line while the hero falls.
        Press("WebButton");
        Assert.True(Is<FallActivity>() && !Line.enabled);
        Engine.Run(1);
        Assert.InRange(Me.eulerAngles.y, 80, 90);
        Assert.True(Body.velocity.x > 3);
        Until(() => Is<NormalActivity>());
        Assert.True(Triggered("FallLanding") && Playing("Landing") && !Playing("Air") && !Shown("_fallEffect"));
    }

    // The hero in the air facing a climb wall that ends 0.1 right of it.
    private static void StartClimb(float wallTop = 20)
    {
        Game(new Vector3(0, 10, 0), false);
        // The wall spans x from -2.1 to 0.1, with its face at z 0.8.
        Box(new Vector3(-1, wallTop / 2, 1.3f), new Vector3(2.2f, wallTop, 1), 9);
        Engine.Step();
        Assert.True(Is<ClimbActivity>() && Body.isKinematic && Anim.GetBool("Climb") && !Triggered("ClimbRoof"));
    }

    [Fact]
    public void AWallInReachInTheAirIsClimbedToItsEdgeAndJumpedOff()
    {
        StartClimb();
        // The hero hangs at z 0.55, 0.25 off the face and one unit above where it started.
        Assert.True((Me.position - new Vector3(0, 11, 0.55f)).magnitude < 0.01f && Me.forward == Vector3.forward);
        Assert.True(Shown("_jumpButton") && !Shown("_webButton") && !Shown("_aim"));
        // Right is blocked because the wall ends 0.1 to the right, so H stays 0, while left gives
        // -1.
        Stick(1, 0);
        Engine.Step();
        Assert.Equal(0, Anim.GetFloat("H"));
        Stick(-1, 0);
        Engine.Step();
        Assert.Equal(-1, Anim.GetFloat("H"));
        Stick(0, 0);
        // Jumping off pushes the hero back from the wall faster than 50 within 0.2 seconds.
        Press("JumpButton");
        Until(() => Is<NormalActivity>(), 0.2f);
        Assert.True(!Body.isKinematic && !Anim.GetBool("Climb") && Body.velocity.z < -50);
    }

    [Fact]
    public void NoWallAboveTheHeadStartsTheRoofClimb()
    {
        // A 14-unit wall leaves nothing above the head once the hero has risen, so moving up
        // starts the roof climb and turns off the hero's collider.
        StartClimb(14);
        Me.position += Vector3.up; // as the climb animation's root motion would
        Stick(0, 1);
        Engine.Step();
        Assert.True(Hero.GetComponent<ClimbActivity>().IsClimbingRoof && Triggered("ClimbRoof"));
        Assert.False(Hero.GetComponent<Collider>().enabled);
        // Jump is ignored during the roof climb, and the support event keeps the climb kinematic.
        Press("JumpButton");
        Hero.SendMessage("RoofClimbingSupport");
        Engine.Run(0.5f);
        Assert.True(Is<ClimbActivity>() && Body.isKinematic);
    }

    [Fact]
    public void WebAtAClimbWallFliesThereOnReady()
    {
        Game(Vector3.zero);
        // The wall face is at z 30, and the shot waits for the Ready event before the line shows
        // or the hero moves.
        Box(new Vector3(0, 10, 30.5f), new Vector3(20, 20, 1), 9);
        Press("WebButton");
        Assert.True(Is<RopeFlyActivity>() && Anim.GetBool("RopeFly") && Playing("Rope"));
        Assert.True(Shown("_fallEffect") && Shown("_jumpButton") && !Shown("_webButton"));
        Engine.Step(3);
        Assert.True(!Line.enabled && Me.position.z < 0.01f);
        Hero.SendMessage("Ready");
        Engine.Step(10);
        // After Ready the line ends on the wall at (0.8, 1.7, 30). The hero covers 6 units in ten
        // steps and then climbs at z 29.75, 0.25 off the face.
        Assert.True(Line.enabled && Line.GetPosition(1) == new Vector3(0.8f, 1.7f, 30));
        Assert.Equal(6, Me.position.magnitude, 1);
        Engine.Run(1.5f);
        Assert.True(Is<ClimbActivity>() && Mathf.Abs(Me.position.z - 29.75f) < 0.001f);
    }

    [Theory]
    [InlineData("held, no wall")]
    [InlineData("jump")]
    [InlineData("flatter wall")]
    public void RopeFlightReturnsToNormal(string how)
    {
        Game(Vector3.zero);
        // A small climb wall with its face at z 10. After Ready the flight ends in normal play on
        // its own, by a jump, or when the wall ahead is a 45 degree slope.
        Box(new Vector3(0, 2.75f, 10.5f), new Vector3(4, 2.5f, 1), 9);
        Press("WebButton");
        Hero.SendMessage("Ready");
        Engine.Step();
        if (how == "jump") Press("JumpButton");
        if (how == "flatter wall")
            Box(Me.position + new Vector3(0, 1.3f, 1.1f), new Vector3(4, 0.1f, 1), 9).transform.rotation = Quaternion.Euler(-45, 0, 0);
        if (how == "held, no wall")
        {
            // The hero is still in rope flight 0.46 seconds after reaching the wall point.
            Until(() => Me.position == new Vector3(0.8f, 0.2f, 10), 1);
            Engine.Run(0.46f);
            Assert.True(Is<RopeFlyActivity>());
        }
        Engine.Step(2);
        Assert.True(Is<NormalActivity>() && !Anim.GetBool("RopeFly"));
    }

    [Fact]
    public void WebPullsADistrictsCitizen()
    {
        Game(Vector3.zero);
        // The first citizen starts at (0.8, 0, 10), on the camera's ray.
        Engine.Build(() => CityTests.District<DistrictController>(null, 4f, 2f).transform.position = new Vector3(4.8f, 0, 14));
        Engine.Step();
        var citizen = UnityEngine.Object.FindObjectOfType<CitizenEntity>().transform;
        // Pulling a citizen costs 5 status, from 50 to 45, and disables the citizen's animator.
        PlayerData.Status = 50;
        Press("WebButton");
        Assert.True(PlayerData.Status == 45 && !citizen.GetComponent<Animator>().enabled);
        // The hero turns toward the citizen, and the line ends near its body at (0.8, 1.7, 9.5).
        Assert.True(Vector3.Angle(Me.forward, new Vector3(0.8f, 0, 10)) < 1f);
        Assert.True(Triggered("RopePull") && Playing("Rope") && Line.enabled);
        Assert.True(Vector3.Distance(new Vector3(0.8f, 1.7f, 9.5f), Line.GetPosition(1)) < 0.1f);
    }

    [Fact]
    public void WebAtAnythingElseIsAnEmptyShot()
    {
        Game(Vector3.zero);
        // A default-layer box is no climb wall, so the shot is empty. The line runs 100 units
        // along the camera's forward and lasts between 0.9 and 1.1 seconds.
        Box(new Vector3(0, 2, 20), new Vector3(10, 10, 1));
        Press("WebButton");
        Assert.True(Is<NormalActivity>() && Triggered("RopeShot") && Line.enabled);
        Assert.Equal(Cam.position + Cam.forward * 100, Line.GetPosition(1));
        Engine.Run(0.9f);
        Assert.True(Line.enabled);
        Engine.Run(0.2f);
        Assert.False(Line.enabled);
    }

    [Fact]
    public void ClimbDetectorReportsAWallInFrontOrNothing()
    {
        Game(Vector3.zero);
        var detector = Hero.GetComponentInChildren<ClimbDetector>();
        // Each step with nothing ahead raises one nothing-to-climb event.
        int walls = 0, nothing = 0;
        var normal = Vector3.zero;
        detector.OnClimbDetected += (p, n) => { walls++; normal = n; };
        detector.OnNothingToClimb += () => nothing++;
        Engine.Step(2);
        Assert.Equal((0, 2), (walls, nothing));
        // The default-layer box is not reported, while the layer 9 box is reported with a normal
        // facing back. The grounded hero still does not start climbing.
        Box(new Vector3(0, 1, 1.3f), new Vector3(4, 4, 1));
        Box(new Vector3(0, 1, 1.4f), new Vector3(4, 4, 1), 9);
        Engine.Step(2);
        Assert.True((walls, nothing) == (2, 2) && normal == Vector3.back && Is<NormalActivity>());
    }
}
