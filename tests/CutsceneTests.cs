/*
 * Builds small cutscene, actor, checkpoint and bomb setups on the Game scene, then checks the
 * order of game events, which objects are shown, and where cameras and actors end up. The
 * constructor resets the static EventsManager listener, subscribes _logged, loads Menu then Game,
 * and lays a floor, so each test reads only its own events. Helpers set private fields by name as
 * an inspector would, chain points into paths and wrap actors and actions; Quest wraps actions
 * into one cutscene. Until steps frame by frame, up to 1000 times, and fails if its condition
 * never holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

public class CutsceneTests : GameTest
{
    /// <summary>
    /// Event names in the order they are raised, filled by the constructor's subscription.
    /// </summary>
    private readonly List<string> _logged = new List<string>();

    public CutsceneTests()
    {
        // Unity starts each play with fresh statics; this one still holds the last test's listeners.
        typeof(EventsManager).GetField("EventOccured", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // Subscribed after the reset, so this instance is the only listener for its test.
        EventsManager.EventOccured += _logged.Add;
        Engine.LoadScene("Menu");
        Engine.Step(2);
        Engine.LoadScene("Game");
        Engine.Step();
        // Center y -0.5 and height 1 put the top face at y 0, spanning -100 to 100 on x and z.
        var ground = Make("Ground").AddComponent<BoxCollider>();
        ground.center = V(0, -.5, 0);
        ground.size = V(200, 1, 200);
        Engine.Step();
    }

    /// <summary>
    /// Takes doubles so literals like -.5 need no float suffix.
    /// </summary>
    private static Vector3 V(double x, double y, double z) { return new Vector3((float)x, (float)y, (float)z); }
    /// <summary>
    /// Found through Linker rather than by object name.
    /// </summary>
    private static GameObject Hero { get { return Linker.PlayerTransform.gameObject; } }
    // Whether each named object is active: "+" or "-" for each.
    private static void Shows(string expected, params string[] names) { Assert.Equal(expected, string.Concat(names.Select(n => Find(n).activeSelf ? "+" : "-"))); }
    /// <summary>
    /// Passes when the distance is at most within, 0.01 by default.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) { Assert.InRange(Vector3.Distance(expected, actual), 0f, within); }
    /// <summary>
    /// Makes a named object, adds T to it and sets the given fields on it.
    /// </summary>
    private static T New<T>(string name, params object[] fields) where T : Component { return With(Make(name).AddComponent<T>(), fields); }

    // Sets a script's fields as the inspector does: name, value, name, value...
    private static T With<T>(T component, params object[] fields)
    {
        // Steps two at a time: fields[i] is the field name and fields[i + 1] its value, e.g.
        // "_endEventName", "Flown".
        for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    private static void Until(Func<bool> done)
    {
        // The bound keeps a condition that never comes true from hanging; the assert then reports
        // it.
        for (int i = 0; i < 1000 && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    private static Transform Path(params Vector3[] points)
    {
        var holder = Make("Path").transform;
        // One "Point" child per argument, in argument order, under a single "Path" object.
        foreach (var p in points) Make("Point", holder).transform.position = p;
        return holder;
    }

    private static T Tracker<T>(string endEvent, string actor, params Vector3[] points) where T : ActorTracker
    {
        // The actor starts inactive; it carries an Animator, a NavMeshAgent and a
        // CitizenAnimatorController.
        var go = Make(actor, null, false);
        Add(go, typeof(Animator), typeof(NavMeshAgent), typeof(CitizenAnimatorController));
        // BomberActorTracker gets a BomberActor body, and every other tracker a plain Actor.
        var body = go.AddComponent(typeof(T) == typeof(BomberActorTracker) ? typeof(BomberActor) : typeof(Actor));
        // The tracker object is named after its type, which is how tests find it, e.g.
        // "BomberActorTracker".
        return New<T>(typeof(T).Name, "_pathHolder", Path(points), "ActorObj", body, "EndEventName", endEvent);
    }

    private static T Action<T>(string name, string endEvent, string dialog = "") where T : CutsceneAction
    {
        // The objects holder starts inactive and is named after the action, e.g. "TalkObjects";
        // the dialog and the action end on the same event, and the icon sprite is named "Mayor".
        return New<T>(name, "ObjectsHolder", Make(name + "Objects", null, false), "DialogTextName", dialog,
            "DialogCharacterIcon", Sprite.Create("Mayor", 100, 100), "DialogEndEvent", endEvent, "EndEventName", endEvent);
    }

    /// <summary>A quest whose one action is a cutscene of the given actions, its marker at (5, 0, 5).</summary>
    private static QuestBase Quest(params CutsceneAction[] actions)
    {
        // The cutscene object starts inactive and moves the player to the quest marker, so Begin
        // puts the hero at (5, 0, 5).
        var cutscene = With(Make("Cutscene", null, false).AddComponent<CutsceneBase>(), "_actionSequence", actions, "_movePlayerToQuestMarker", true);
        var marker = Make("Marker").transform;
        marker.position = V(5, 0, 5);
        var border = Make("Border", null, false).AddComponent<MeshRenderer>();
        // A 100 × 1 × 100 zone centered on the marker.
        border.bounds = new Bounds(marker.position, V(100, 1, 100));
        border.material = new Material((Shader)null);
        return Fill(New<QuestBase>("Quest", "_actionsList", new QuestAction[] { cutscene }, "_markerPosition", marker,
            "_questZoneBorder", border.gameObject.AddComponent<QuestZoneBorder>()));
    }

    [Fact]
    public void CutsceneShowsPagedDialogAndCameraPathThenHandsBackControl()
    {
        QuestBase quest = null;
        Engine.Build(() =>
        {
            // The cut camera starts inactive and flies from (0, 5, 0) to (0, 5, 10), then ends on
            // the main camera's pose and raises "Flown".
            var cam = New<CameraTracker>("CameraTracker", "_camTrns", Make("CutCam", null, false).AddComponent<Camera>().transform,
                "_pathHolder", Path(V(0, 5, 0), V(0, 5, 10)), "_endEventName", "Flown", "_endOnMainCamPosition", true);
            // Talk shows the "NewMissionNotice" dialog and ends on "Read"; Fly then runs the
            // camera and ends on "Flown".
            quest = Quest(Action<CutsceneAction>("Talk", "Read", "NewMissionNotice"), With(Action<CutsceneAction>("Fly", "Flown"), "Cam", cam));
        });
        // Turning the last point 90° makes the camera yaw 45° halfway along.
        Find("Path").transform.GetChild(1).rotation = Quaternion.Euler(0f, 90f, 0f);
        // A 20-character limit splits the dialog into the three pages the test expects.
        var window = With(Get<CutsceneDialogWindow>(UiManager.Instance, "_cutsceneDialogWindow"), "MaxTextLength", 20);
        var music = Find<AudioSource>("Music");
        var cam = Find("CutCam").transform;
        // Fight music is started so the test can see it stop, with FightEnd played once, when the
        // cutscene begins.
        SoundManager.Instance.PlayFightMusic(true);
        quest.Begin();
        Assert.Equal(V(5, 0, 5), Hero.transform.position);
        Engine.Step();
        Assert.False(music.isPlaying);
        Assert.Equal(1, Find<AudioSource>("FightEnd").PlayCount);
        Assert.NotNull(Hero.GetComponent<IdleActivity>());
        Shows("-+", "GamePanel", "TalkObjects");
        Assert.Equal("Mayor", Get<Image>(window, "CharacterImage").sprite.name);
        var pages = new List<string>();
        // Records each page and clicks Next until the window closes.
        for (; window.gameObject.activeSelf; EventSystem.Click(Find("DialogNextButton"))) pages.Add(Get<Text>(window, "TextField").text);
        Assert.Equal(new[] { "A new mission is...", "waiting. Find the...", "marker on the map." }, pages);
        Assert.Equal(new[] { "Read" }, _logged);
        Shows("-++-", "TalkObjects", "FlyObjects", "CutCam", "MainCamera");
        // The main camera's pose is saved so the cut camera's final pose can be compared with it.
        var main = (Find("MainCamera").transform.position, Find("MainCamera").transform.rotation);
        // About halfway through, the camera is at (0, 5, 5) with yaw 45°.
        Engine.Run(0.48f);
        Near(V(0, 5, 5), cam.position);
        Assert.Equal(45f, cam.eulerAngles.y, 1);
        // By now it has reached the saved main camera pose, raised "Flown" and handed control
        // back.
        Engine.Run(1.9f);
        Near(main.position, cam.position);
        Assert.InRange(Quaternion.Angle(main.rotation, cam.rotation), 0f, 0.1f);
        Assert.Equal(new[] { "Read", "Flown" }, _logged);
        Shows("++--", "GamePanel", "MainCamera", "CutCam", "FlyObjects");
        Assert.NotNull(Hero.GetComponent<NormalActivity>());
        Assert.True(music.isPlaying);
        Engine.Run(2f);
        Shows("+", "QuestCompletePanel");
        // Enabling the tracker again leaves three children under the path: one more than the two
        // points given, and no further ones.
        Find<CameraTracker>("CameraTracker").Enable(true);
        Assert.Equal(3, Find("Path").transform.childCount);
    }

    [Fact]
    public void ActorTrackersWalkThenEndLoopOrPlant()
    {
        Engine.Build(() =>
        {
            Tracker<ActorTracker>("Walked", "Walker", V(0, 0, 5), V(5, 0, 5));
            // The looper starts by itself on enable; the walker and bomber trackers are enabled by
            // hand below.
            With(Tracker<LoopedActorTracker>("Looped", "Looper", V(0, 0, 5), V(5, 0, 5)), "_startOnEnable", true);
            Tracker<BomberActorTracker>("Planted", "Bomber", V(0, 0, 5));
        });
        Find<ActorTracker>("ActorTracker").Enable(true);
        Find<ActorTracker>("BomberActorTracker").Enable(true);
        Engine.Step();
        // One frame after enabling, the walker has been told to run.
        Assert.True(Find<Animator>("Walker").IsTriggerSet("Run"));
        Until(() => Find<Animator>("Bomber").IsTriggerSet("PlantBomb"));
        // Planting time is recorded so "Planted" can be timed from it.
        float planted = Time.time;
        Until(() => _logged.Count > 0);
        Assert.Equal(new[] { "Walked" }, _logged);
        // The looper never raises its event; its agent is heading back to its first point.
        Assert.Equal(V(0, 0, 5), Find<NavMeshAgent>("Looper").destination);
        // Runs to 3.97 s after planting: the event has not come yet, and it comes on the next
        // frame.
        Engine.Run(planted + 3.97f - Time.time);
        Assert.Single(_logged);
        Engine.Step();
        Assert.Equal(new[] { "Walked", "Planted" }, _logged);
    }

    [Fact]
    public void RoofInvadersAndFinalActionsRunInTurn()
    {
        QuestBase quest = null;
        Engine.Build(() =>
        {
            var ship = Make("Ship", null, false).AddComponent<Rigidbody>();
            // No gravity and drag 1 keep the ship from falling while it flies at _moveSpeed 500.
            ship.useGravity = false;
            ship.drag = 1f;
            Fill(ship.gameObject.AddComponent<ShipMoveController>());
            var ships = New<ActorTracker>("Ships", "_pathHolder", Path(V(0, 10, 20), V(20, 10, 20)), "EndEventName", "Flew",
                "ActorObj", With(ship.gameObject.AddComponent<ShipActor>(), "_moveSpeed", 500f));
            // The dance lasts 1 s and units are released at 2 s; Unit1's tracker ends on "Roofed",
            // the roof action's own end event, while Unit0's ends on "Out".
            var roof = With(Action<RoofAction>("Roof", "Roofed"), "_roofDoorAnim", Make("RoofDoor").AddComponent<Animator>(), "_danceCam", Make("DanceCam", null, false),
                "_unitsCam", Make("UnitsCam", null, false), "_charDanceTime", 1f, "_releaseUnitsTime", 2f,
                "_unitTrackers", new[] { Tracker<ActorTracker>("Out", "Unit0", V(0, 0, 2)), Tracker<ActorTracker>("Roofed", "Unit1", V(0, 0, 2)) });
            // Three actions in order: the roof, the invasion, which ends when the ship tracker
            // raises "Flew", and a 1 s final.
            quest = Quest(roof, With(Action<SpaceInvadersAction>("Invasion", "Flew"), "_ships", new[] { ships }),
                With(Action<SecondQuestFinal>("Final", "Final"), "_actionTime", 1f));
        });
        var door = Find<Animator>("RoofDoor");
        quest.Begin();
        // Just before 1 s the hero and main camera are hidden, the dance camera shows and no unit
        // is out.
        Engine.Run(0.98f);
        Shows("--+--", "Hero", "MainCamera", "DanceCam", "UnitsCam", "Unit0");
        // Just after 1 s the view switches to the units camera, Unit0 walks out and the roof door
        // opens.
        Engine.Run(0.04f);
        Shows("-++-", "DanceCam", "UnitsCam", "Unit0", "Unit1");
        Assert.True(door.IsTriggerSet("Open"));
        float released = Time.time;
        Until(() => Find("Unit1").activeSelf);
        // Unit1 follows 0.5 to 1.52 s after Unit0.
        Assert.InRange(Time.time - released, 0.5f, 1.52f);
        Until(() => _logged.Contains("Roofed"));
        Assert.True(door.IsTriggerSet("Close"));
        // Once "Roofed" is raised the door closes, units and cameras swap back, and the ship
        // appears for the invasion.
        Shows("---+++", "UnitsCam", "Unit0", "Unit1", "MainCamera", "Hero", "Ship");
        Until(() => _logged.Contains("Flew"));
        Shows("-", "Ship");
        float started = Time.time;
        Until(() => _logged.Contains("Final"));
        // The final action takes about its 1 s before "Final" is raised and the game panel
        // returns.
        Assert.InRange(Time.time - started, 0.98f, 1.06f);
        Shows("+", "GamePanel");
    }

    [Fact]
    public void CitizensApplaudAndTheSuperheroLandsOnce()
    {
        GameObject lander = null;
        Engine.Build(() =>
        {
            for (int i = 0; i < 5; i++) Make("Citizen").AddComponent<CitizenActorController>().gameObject.AddComponent<Animator>();
            lander = New<SuperheroLandingController>("Lander", "_endEventName", "Landed").gameObject;
            // Two units above the ground, so no landing should start yet.
            lander.transform.position = V(3, 2, 4);
        });
        var anim = lander.AddComponent<Animator>();
        Engine.Step(2);
        Assert.Empty(anim.TriggerLog);
        // Lowered to 0.1, the landing trigger fires exactly once within the next 3.02 s.
        lander.transform.position = V(3, .1, 4);
        Engine.Run(3.02f);
        Assert.Equal(new[] { Animator.StringToHash("Landing") }, anim.TriggerLog);
        var crowd = Engine.Objects.Where(g => g.name == "Citizen").Select(g => g.GetComponent<Animator>()).ToList();
        // Every citizen applauds with type 0 or 1.
        Assert.All(crowd, a => Assert.True(a.GetBool("Applause") && a.GetInteger("ApplauseType") is 0 or 1));
        // Ending the landing animation puts the hero where the lander stands and raises "Landed"
        // once.
        lander.SendMessage("OnAnimEnd");
        Assert.Equal(V(3, .1, 4), Hero.transform.position);
        Assert.Equal(new[] { "Landed" }, _logged);
    }

    [Fact]
    public void CheckpointRunShowsCurrentAndNextUntilTheLast()
    {
        var points = new[] { "Point0", "Point1", "Point2" };
        Engine.Build(() =>
        {
            // The map marker prefab is a 40 × 40 image.
            var marker = Engine.Prefab("Marker", g => { g.AddComponent<RectTransform>(); g.AddComponent<Image>().sprite = Sprite.Create("Point", 40, 40); });
            var holder = Make("Checkpoints").transform;
            for (int i = 0; i < 3; i++)
            {
                var point = Make(points[i], holder);
                // Checkpoints stand at z 10, 20 and 30, one unit up, as triggers.
                point.transform.position = V(0, 1, 10 * i + 10);
                point.AddComponent<BoxCollider>().isTrigger = true;
                With(point.AddComponent<MapItem>(), "_uiPrefab", marker).gameObject.AddComponent<Checkpoint>();
            }
            New<CheckpointsManager>("Run", "_holder", holder, "_endEvent", "Ran");
        });
        // Each checkpoint: active or not, and its map marker's size @ alpha x 10 when it has one.
        Func<string> state = () => string.Join(" ", points.Select(p =>
            (Find(p).activeSelf ? "+" : "-") + (Find<MapItem>(p).UiTrns is var m && m ? m.sizeDelta.x + "@" + Mathf.RoundToInt(m.GetComponent<Image>().color.a * 10) : "")));
        // Puts the hero on the checkpoint and gives the trigger two frames to react.
        Action<int> reach = i => { Hero.transform.position = Find(points[i]).transform.position; Engine.Step(2); };
        // The current checkpoint is active with a full-size, opaque marker; the next is inactive
        // with a 28-wide marker at alpha 0.7; any later one has no marker.
        Assert.Equal("+40@10 -28@7 -", state());
        reach(0);
        Assert.Equal(1, Find<AudioSource>("Beep").PlayCount);
        // Reaching a checkpoint beeps once and moves both roles one step along.
        Assert.Equal("- +40@10 -28@7", state());
        reach(1);
        reach(2);
        // After the last one, every checkpoint and the run object itself are off and "Ran" is
        // raised.
        Assert.Equal("- - -", state());
        Shows("-", "Run");
        Assert.Equal(new[] { "Ran" }, _logged);
        // Activating the run again restarts it at the first checkpoint.
        Find("Run").SetActive(true);
        Assert.Equal("+40@10 -28@7 -", state());
    }

    [Fact]
    public void HoldingActionInTheBombZoneDefusesAtChangingSpeeds()
    {
        Engine.Build(() =>
        {
            var canvas = Make("BombCanvas", null, false).AddComponent<Canvas>();
            // Turned away from the camera at first, so the check that it matches the camera's
            // rotation means it was turned to face it.
            canvas.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            var zone = New<InteractiveEnvironment>("BombZone", "UiCanvas", canvas).gameObject;
            zone.transform.position = V(0, 0, 5);
            zone.AddComponent<BoxCollider>().isTrigger = true;
            // Defusing fills over _defuseTime 4 s at speed 1 and raises "Defused".
            With(zone.AddComponent<Bomb>(), "_endEvent", "Defused", "_defuseTime", 4f);
        });
        var hud = new[] { "WebButton", "JumpButton", "FlyButton", "HitButton", "ActionButton", "BombCanvas" };
        Action<Vector3> go = at => { Hero.transform.position = at; Engine.Step(2); };
        go(V(0, 0, 5));
        // Inside the zone the four move buttons hide while the action button and bomb canvas show.
        Shows("----++", hud);
        Assert.Equal(Camera.main.transform.rotation, Find("BombCanvas").transform.rotation);
        var action = Find("ActionButton");
        var anim = Hero.GetComponent<Animator>();
        Hero.GetComponent<ActivityManager>().ToIdle();
        EventSystem.PointerDown(Find("Joystick"));
        // The stick is pushed straight up while defusing, yet V stays 0, so the hero does not
        // walk.
        Find<CnControls.SimpleJoystick>("Joystick").OnDrag(new PointerEventData(EventSystem.current) { position = Vector2.up * 50 });
        EventSystem.PointerDown(action);
        Engine.Run(0.5f);
        Shows("+", "actionButtonSlider");
        Assert.True(anim.GetBool("Defusing"));
        Assert.Equal(0f, anim.GetFloat("V"));
        // Letting go hides the slider and stops defusing at once.
        EventSystem.PointerUp(action);
        Engine.Step();
        Shows("-", "actionButtonSlider");
        Assert.False(anim.GetBool("Defusing"));
        EventSystem.PointerDown(action);
        var fill = Get<CustomSlider>(UiManager.Instance.ActionButtonSlider, "_slider").GetComponent<Image>();
        var values = new List<float>();
        // Holds the button and records the fill every frame until an event is raised.
        for (int i = 0; i < 1000 && _logged.Count == 0; i++, values.Add(fill.fillAmount)) Engine.Step();
        // Fill per frame as defusing speed: the rolled speed for 1, 2 or 3 s (or until full), then 5.
        var speeds = values.Zip(values.Skip(1), (a, b) => (float)Math.Round((b - a) * 4 / 0.02, 2)).SkipLast(1).ToList();
        Assert.Subset(new HashSet<float> { 0.1f, 0.5f, 1f, 3f, 5f }, speeds.ToHashSet());
        // Counts the frames running at the first rolled speed; the first step is skipped.
        int rolled = speeds.Skip(1).TakeWhile(v => v == speeds[1]).Count() + 1;
        // Either that speed lasted to full, or it lasted 50, 100 or 150 frames, that is 1, 2 or 3
        // s at 0.02 s a frame, and ended at 5.
        Assert.True(rolled == speeds.Count || rolled is 50 or 100 or 150 && speeds.Last() == 5f, rolled + " at " + speeds[1]);
        Assert.Equal(new[] { "Defused" }, _logged);
        Assert.NotNull(Hero.GetComponent<NormalActivity>());
        // Leaving the zone brings the move buttons back and hides the action button and canvas.
        go(V(0, 0, 20));
        Shows("++++--", hud);
        go(V(0, 0, 5));
        // Turning the zone off while the hero is still inside restores the HUD just as leaving it
        // does.
        Find("BombZone").SetActive(false);
        Shows("++++--", hud);
    }
}
