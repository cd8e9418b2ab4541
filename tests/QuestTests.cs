/*
 * Drives the quest system end to end through a scripted scene host. Play registers a Game scene
 * whose QuestManager holds generated quests. Each quest gets a start marker at At, a 40-unit
 * border zone around it, and a chain of stages that each end on one logged event named "Go" plus
 * the stage index. Then Play loads Menu before Game. Tests call Play first, then Enter or Walk to
 * start a quest, then Go to log stage events one frame apart. Progress is read back from the
 * analytics events named "Stage begin" and from UI fields fetched by field name.
 */
using System;
using System.Linq;
using AppodealAds.Unity.Android;
using CnControls;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

public class QuestTests : GameTest
{
    /// <summary>
    /// Start marker and border centre for every generated quest; hero, point and camera positions
    /// in the tests are measured from it.
    /// </summary>
    static readonly Vector3 At = new Vector3(20f, 0f, 0f);
    static Transform Hero => Linker.PlayerTransform;
    /// <summary>
    /// Reads a private field of the UiManager singleton by name; Shown then reports whether that
    /// component's own GameObject is active, ignoring its parents.
    /// </summary>
    static T Ui<T>(string field) => Get<T>(UiManager.Instance, field);
    static bool Shown(string field) => Ui<Component>(field).gameObject.activeSelf;
    static string Label(object owner, string field) => Get<Text>(owner, field).text;
    /// <summary>
    /// Counts analytics events named "Stage begin" logged so far, which the tests compare with how
    /// many stages should have started.
    /// </summary>
    static int Stages() => AppMetrica.Instance.Events.Count(e => e.Name == "Stage begin");
    /// <summary>
    /// Takes alternating name and value arguments, so ("_a", 1, "_b", 2) sets _a to 1 and then _b
    /// to 2; an odd count makes pairs[i + 1] throw, and a non-string name fails the cast.
    /// </summary>
    static void Sets(object target, params object[] pairs) { for (int i = 0; i < pairs.Length; i += 2) Set(target, (string)pairs[i], pairs[i + 1]); }

    /// <summary>Menu, then Game holding quests as the scene does, each with a marker at At, a border and stages ending on "GoN".</summary>
    static void Play(int quests, Action<QuestBase> add = null, int stages = 4)
    {
        // The builder runs when Game loads, not here, so quests, markers and stages are created
        // inside that scene.
        Engine.RegisterScene("Game", () =>
        {
            GameScene.Build();
            // Box centred half a unit down with height 1, so the ground's top sits at y = 0 over
            // 400 by 400 units.
            Box("Ground", 0, Vector3.down / 2f, new Vector3(400f, 1f, 400f));
            var qm = Find<QuestManager>("QuestManager");
            for (int i = 0; i < quests; i++)
            {
                // Quests are parented under QuestManager in index order, so child i carries
                // _questId i and the name "Mission i".
                var q = Make("Quest" + i, qm.transform).AddComponent<QuestBase>();
                var marker = Make("Marker", q.transform).transform;
                marker.position = At;
                // A yaw of 90 on the marker is what the hero is later asserted to face after
                // entering the quest.
                marker.eulerAngles = new Vector3(0f, 90f, 0f);
                var border = Make("Border", q.transform, false).AddComponent<MeshRenderer>();
                border.transform.position = At;
                // The border is 40 units wide around At, a half width of 20, so a hero moved 25
                // units out along x or z is outside the zone.
                border.bounds = new Bounds(At, new Vector3(40f, 1f, 40f));
                border.material = new Material((Shader)null);
                // Stage ids run from 0 to stages - 1 with end events Go0 and upward, so with the
                // default of 4, Go(0, 1, 2, 3) completes a quest worth 100 gold and 50 experience.
                Sets(q, "_questId", i, "_questName", "Mission " + i, "_reward", new QuestReward { Gold = 100, Exp = 50 }, "_markerPosition", marker,
                    "_questZoneBorder", border.gameObject.AddComponent<QuestZoneBorder>(), "_actionsList", Enumerable.Range(0, stages).Select(s => Stage(q, s)).ToArray());
                // The hook runs after the defaults are set, so it can override stage data or add
                // timers and elements to each quest.
                add?.Invoke(q);
            }
        });
        Engine.LoadScene("Menu");
        Engine.Step(2);
        Engine.LoadScene("Game");
        Engine.Step(1);
    }

    /// <summary>
    /// Builds one stage that needs a single event to end; end defaults to "Go" plus id, so Stage(q,
    /// 9, "Never") is never ended by Go.
    /// </summary>
    static QuestAction Stage(QuestBase q, int id, string end = null)
    {
        var stage = Make("Stage" + id, q.transform, false).AddComponent<QuestStage>();
        Set(stage, "_data", new StageData { Id = id, TipText = "Bonus", EndEventName = end ?? "Go" + id, EventsCount = 1 });
        return stage;
    }

    /// <summary>Waits for the notice, closes it, walks the hero into the start marker.</summary>
    static void Enter() { Engine.Run(10f); Walk(); }
    /// <summary>
    /// Hides the notice window directly, puts the hero on the marker and steps two frames so the
    /// arrival at At is picked up.
    /// </summary>
    static void Walk() { Ui<TextWindow>("_textWindow").Hide(); Hero.position = At; Engine.Step(2); }

    static void Go(params int[] stages)
    {
        // Each event is followed by one frame, so consecutive stages get a frame to switch before
        // the next event.
        foreach (var s in stages) { EventsManager.LogEvent("Go" + s); Engine.Step(1); }
    }

    [Fact]
    public void QuestFlowFromNoticeThroughRewardToTheNextQuest()
    {
        // Only the first stage's tip gets a one-second auto hide, which is why the tips panel is
        // expected hidden after Engine.Run(1f).
        Play(2, q => Get<StageData>(Get<QuestAction[]>(q, "_actionsList")[0], "_data").AutoHideTipTime = 1f);
        var started = new System.Collections.Generic.List<bool>();
        // QuestStart passes a bool per start; the recorded list is [true] after walking in and
        // [true, false] once the result panel closes.
        QuestManager.Instance.QuestStart += started.Add;
        // Ten seconds cover the delay before the new-mission notice, which pauses the game, hence
        // timeScale 0.
        Engine.Run(10f);
        Assert.Equal("New mission", Label(Ui<TextWindow>("_textWindow"), "_titleTextField"));
        Assert.Equal(0f, Time.timeScale);
        var marker = Find("QuestMarker(Clone)");
        Assert.Equal(At, marker.transform.position);

        Walk();
        // A destroyed object converts to false in Unity, so this checks that the marker is gone
        // and the home button hidden.
        Assert.False(marker || Ui<GameObject>("_homeButton").activeSelf);
        Assert.Equal(new[] { true }, started);
        Assert.True(Find("Border").activeSelf);
        Assert.Equal(90f, Hero.eulerAngles.y, 3);
        Assert.Equal("Bonus", Label(Ui<TipsPanel>("_tipsPanel"), "_tipTextField"));
        Engine.Run(1f);
        Assert.False(Shown("_tipsPanel"));

        // The last event reports stage index 3 of quest index 0 as "Quest 1; Stage 4", numbering
        // both from one.
        Go(0, 1, 2, 3);
        Assert.Equal("Quest 1; Stage 4", AppMetrica.Instance.Events.Last().Parameters["Stage number"]);
        var complete = Ui<QuestCompletePanel>("_completePanel");
        Engine.Run(2f);
        // After two seconds the panel offers x3 on the 100 gold reward, shown as $300.
        Assert.Equal("x3", Label(complete, "_rewardRateTextField"));
        Assert.Equal("$300", Label(complete, "_rewardMoneyTextField"));

        // Reachability, a rewarded video that reports Finished and a loaded ad client together let
        // the watch button pay out the increased reward.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Advertisement.MakeReadyForTest("rewardedVideo", ShowResult.Finished);
        AndroidAppodealClient.LoadForTest(1);
        Find("IncreaseRewardPanel").transform.Find("WatchButton").GetComponent<Button>().onClick.Invoke();
        // 150 matches the quest's 50 experience times the x3 rate.
        Assert.Equal(150f, PlayerData.Exp);
        var bar = Get<CustomSlider>(complete, "_expSlider").GetComponent<Image>();
        Engine.Run(1f);
        // One second into the bar animation the fill lies between 0.1 and 0.3, so it fills
        // gradually rather than jumping.
        Assert.InRange(bar.fillAmount, 0.1f, 0.3f);
        // A further 2.1 seconds ends the animation, after which the result and the top money label
        // hold their final values.
        Engine.Run(2.1f);
        Assert.Equal("$300", Label(complete, "_resultMoneyTextField"));
        Assert.Equal("$36363936", Ui<Text>("_moneyTextField").text);

        // Closing the result panel starts the next quest, raises the rate panel, logs an
        // interstitial and makes QuestNumber 2.
        EventSystem.Click(Find("resultPanel").transform.Find("CloseButton").gameObject);
        Assert.Equal(new[] { true, false }, started);
        Assert.True(Find("RatePanel").activeSelf);
        Assert.Equal(2, QuestManager.QuestNumber);
        Assert.Contains("Interstitial shown", Events());
        // Choosing later dismisses the rate panel, and ten seconds on, the second quest's notice
        // and marker are up.
        Find<RatePanel>("RatePanel").Later();
        Engine.Run(10f);
        Assert.True(Shown("_textWindow") && Find("QuestMarker(Clone)"));

        // The second reward animates too: a close during it only skips to the final values.
        Hero.position = Vector3.zero;
        // One frame away from the marker first, so Walk produces a fresh arrival at At.
        Engine.Step(1);
        Walk();
        Go(0, 1, 2, 3);
        Engine.Run(2f);
        EventSystem.Click(Find("IncreaseRewardPanel").transform.Find("CloseButton").gameObject);
        Engine.Run(1f);
        EventSystem.Click(Find("resultPanel").transform.Find("CloseButton").gameObject);
        // The complete panel stays active after that close and QuestNumber remains 2, so no
        // further quest has started.
        Assert.True(complete.gameObject.activeSelf);
        Assert.Equal(2, QuestManager.QuestNumber);
    }

    /// <summary>
    /// Columns are the start quest index, the armor bonus flag, the rated flag, the expected armor
    /// panel after stage 1, the ammo added at stage 2, and whether the rate panel pauses the game
    /// at the end. Armor shows only for quest 0 without the bonus flag, only quest 2 adds 8 ammo,
    /// and the rate panel appears for unrated quest 0 and quest 2.
    /// </summary>
    [Theory]
    [InlineData(0, false, true, true, 0, false)]
    [InlineData(0, true, false, false, 0, true)]
    [InlineData(1, false, false, false, 0, false)]
    [InlineData(2, false, false, false, 8, true)]
    public void ArmorAmmoAndRateOffersGoByQuest(int quest, bool bonus, bool rated, bool armor, int ammo, bool rate)
    {
        // Preferences and player flags are set before Play, so they are in place when the scenes
        // load.
        PlayerPrefs.SetInt("CurQuest", quest);
        PlayerData.ShowArmorBonus = bonus;
        PlayerData.AppRated = rated;
        Play(4);
        Enter();
        int before = PlayerData.AmmoCount;
        Go(0, 1);
        Assert.Equal(armor, Shown("_armorPanel"));
        // Ammo must not change through stages 0 and 1; any bonus is expected only when stage 2
        // ends.
        Assert.Equal(before, PlayerData.AmmoCount);
        Go(2);
        Assert.Equal(before + ammo, PlayerData.AmmoCount);
        Go(3);
        Engine.Run(2f);
        var complete = Ui<QuestCompletePanel>("_completePanel");
        // ShowResultPanel(false) and then two Hide calls close out the complete panel, and the
        // rate result is checked after both.
        complete.ShowResultPanel(false); complete.Hide(); complete.Hide();
        Assert.Equal(rate, Find("RatePanel").activeSelf && Time.timeScale == 0f);
    }

    [Fact]
    public void RestartMissionReloadsAndBeginsTheQuestAtItsMarker()
    {
        // The timed quest is used so that its failure event, Exploded, can be checked for having
        // no effect after the restart.
        Play(1, Timed);
        Enter();
        Go(0, 1);
        // Moved off the marker so the restart has to place the hero back at At.
        Hero.position = new Vector3(5f, 0f, 5f);
        UiManager.Instance.OnPauseButton();
        Find("PausePanel").transform.Find("RestartButton").GetComponent<Button>().onClick.Invoke();
        // RestartQuest is raised before the reload and asserted cleared once the quest has begun
        // again.
        Assert.True(PlayerData.RestartQuest);
        Engine.Step(2);
        Assert.True(Vector3.Distance(At, Hero.position) < 0.1f);
        Assert.True(Vector3.Distance(At, Linker.CameraTransform.position) < 10f);
        Assert.Equal(4, Stages());
        Assert.True(Find("Stage0").activeSelf && Find("Border").activeSelf);
        Assert.False(PlayerData.RestartQuest);
        // Exploded, logged while stage 0 runs and so before the timer's _startActionIndex of 1,
        // must not bring up the end panel.
        EventsManager.LogEvent("Exploded");
        Assert.False(Shown("_endPanel"));
    }

    /// <summary>
    /// Makes the quest timed. A 75-second timer covers actions 1 to 3 and runs Stage9, whose end
    /// event no Go call logs, when time is up. The timer treats "Exploded" as its failure event.
    /// </summary>
    static void Timed(QuestBase q)
    {
        Set(q, "_isTimer", true);
        Sets(q.gameObject.AddComponent<QuestTimer>(), "_endTime", 75f, "_startActionIndex", 1, "_endActionIndex", 3, "_endAction", Stage(q, 9, "Never"), "_endEventName", "Exploded");
    }

    [Fact]
    public void TimerAndZoneBorderFailTheQuestWithoutAdvancingIt()
    {
        Play(1, Timed);
        Enter();
        // The timer panel stays hidden during stage 0 because the timer starts at action index 1.
        Assert.False(Shown("_timerPanel"));
        Go(0);
        // One frame after Go(0) the 75-second timer shows 01:14, not 01:15.
        Assert.Equal("01:14", Label(Ui<TimerPanel>("_timerPanel"), "_timerTextField"));
        Engine.Run(75f);
        Assert.True(Find("Stage9").activeSelf);
        var temp = new GameObject("Temp");
        // Objects passed to AddTempStuff are expected to be destroyed by the failure, checked
        // after the 2.1-second wait.
        QuestManager.Instance.CurrentQuest.AddTempStuff(temp);
        EventsManager.LogEvent("Exploded");
        Assert.False(Find("Stage1").activeSelf || Shown("_timerPanel"));
        Assert.Equal("Mission failed", Label(Ui<EndPanel>("_endPanel"), "_titleTextField"));
        Engine.Run(2.1f);
        Assert.False(temp || Find("Border").activeSelf);

        // Hiding the end panel lets the same quest be offered again, and Enter re-enters it.
        Ui<EndPanel>("_endPanel").Hide();
        Enter();
        Go(0);
        Assert.True(Shown("_timerPanel"));

        var warning = Ui<QuestBorderWarning>("_questBorderWarning");
        // 25 units along x puts the hero past the 20-unit half width; one second later the warning
        // reads 14s, a countdown from 15.
        Hero.position = At + new Vector3(25f, 0f, 0f);
        Engine.Run(1f);
        Assert.Equal("14s", Label(warning, "_timerTextField"));
        Hero.position = At;
        // Returning inside for a frame hides the warning and resets it, since the next exit again
        // needs 14.9 seconds to reach 0.1s.
        Engine.Step(1);
        Assert.False(warning.gameObject.activeSelf);
        Hero.position = At + new Vector3(0f, 0f, 25f);
        Engine.Run(14.9f);
        Assert.Equal("0.1s", Label(warning, "_timerTextField"));
        // The end panel is hidden just before the countdown ends, so the last 0.1 seconds must
        // show it again and hide the timer.
        Ui<EndPanel>("_endPanel").Hide();
        Engine.Run(0.1f);
        Assert.True(Shown("_endPanel") && !Shown("_timerPanel"));
        Engine.Run(2.1f);
        Assert.False(warning.gameObject.activeSelf || Find("Border").activeSelf);
        // The failure does not advance the quest, and 60 seconds later the timer's end action has
        // not run again.
        Assert.Equal(1, QuestManager.QuestNumber);
        Engine.Run(60f);
        Assert.False(Find("Stage9").activeSelf);

        Ui<EndPanel>("_endPanel").Hide();
        Enter();
        Go(0, 1, 2);
        // Once stage 3, the timer's _endActionIndex, begins, the timer panel is hidden.
        Assert.False(Shown("_timerPanel"));
    }

    [Fact]
    public void StageElementsShowOnlyDuringTheirStage()
    {
        // Element binds each element to stage 1 by default, so each is expected to act only
        // between Go(0) and Go(1).
        MonoBehaviour plain = null, button = null;
        GameObject ui = null;
        MeshRenderer building = null;
        Material wall = new Material((Shader)null), glow = new Material((Shader)null);
        Play(1, q =>
        {
            plain = Element<QuestElement>(Make("Element"));
            ui = Element<UiQuestElement>(MakeUi("UiElement")).gameObject;
            button = Find<SimpleButton>("JumpButton");
            Set(Element<QuestButtonDisabler>(MakeUi("Disabler")), "_componentToDisable", button);
            building = Make("Building").AddComponent<MeshRenderer>();
            // Two slots of the same wall material let the check after Go(1) confirm that both are
            // restored.
            building.materials = new[] { wall, wall };
            Sets(Element<QuestBuildingLighter>(building.gameObject), "_buildingMesh", building, "_lighterMat", glow);
            // The spawned crate appears when stage 1 begins and outlives that stage; it is
            // destroyed only once the quest has ended.
            Set(Element<UiQuestElement>(Make("SpawnPoint")).gameObject.AddComponent<Spawner>(), "_somethingToSpawn", Engine.Prefab("Crate", g => { }));
        });
        Enter();
        Assert.False(plain.enabled || ui.activeSelf || !button.enabled || Engine.Objects.Any(g => g.name == "Crate(Clone)"));
        Go(0);
        Assert.True(plain.enabled && ui.activeSelf && !button.enabled);
        Assert.Same(glow, building.materials[0]);
        var color = glow.GetColor("_EmissionColor");
        Engine.Step(5);
        Assert.NotEqual(color, glow.GetColor("_EmissionColor"));
        var crate = Find("Crate(Clone)");
        Go(1);
        Assert.False(plain.enabled || ui.activeSelf || !button.enabled);
        Assert.Equal(new[] { wall, wall }, building.materials);
        Assert.True(crate);
        Go(2, 3);
        Engine.Run(2.1f);
        Assert.False(crate);
    }

    /// <summary>
    /// Adds T to go and binds it to a stage, 1 by default; given evt, it also sets the event name
    /// and the tag of the target object it uses.
    /// </summary>
    static T Element<T>(GameObject go, int stage = 1, string evt = null, string tag = null) where T : QuestElement
    {
        var element = go.AddComponent<T>();
        Sets(element, "_stageId", stage);
        if (evt != null) Sets(element, "_eventName", evt, "_targetObjectTag", tag);
        return element;
    }

    [Fact]
    public void TrackersPointsPressesAndTheDialogLogTheirStageEvents()
    {
        MapItem keepAim = null, point = null;
        GameObject press = null;
        QuestDialogWindow dialog = null;
        Play(1, q =>
        {
            // The aim tracker ends stage 0 with Go0 once an AimTarget-tagged object is in view.
            Element<AimTracker>(Find("Hero"), 0, "Go0", "AimTarget");
            // The points lie 5 and 8 units from At for stages 1 and 2; only the first keeps the
            // hero's aim activity on arrival.
            keepAim = Point(new Vector3(25f, 0f, 0f), "Go1", true);
            point = Point(new Vector3(20f, 0f, 8f), "Go2", false);
            Element<ClimbTracker>(Find("ClimbDetector"), 3, "Go3", "ClimbWall");
            press = MakeUi("Press", Find("Canvas").transform);
            Set(press.AddComponent<CustomEvent>(), "_eventType", "Go4");
            press.AddComponent<EventListenerUI>();
            dialog = Fill(MakeUi("QuestDialog", Find("Canvas").transform, false).AddComponent<QuestDialogWindow>());
            // A limit of 30 makes the later 40-character text split into 30 characters plus "..."
            // and then the remaining 10.
            Set(dialog, "MaxTextLength", 30);
        }, 6);
        Enter();
        var gun = Find("RocketLauncherButton");
        // Firing alone does not end stage 0: Stages stays at 1 until a target is in view.
        EventSystem.PointerDown(gun); Engine.Step(1); EventSystem.PointerUp(gun); Engine.Run(1f);
        Assert.Equal(1, Stages());
        var cam = Linker.CameraTransform;
        // A 4-unit box 30 units along the camera's forward gives the aim tracker its tagged
        // target.
        Box("AimTarget", 0, cam.position + cam.forward * 30f, new Vector3(4f, 4f, 4f));
        Engine.Step(2);
        Assert.Equal(2, Stages());

        // Both points show a map icon while unvisited, and reaching one removes its icon.
        Assert.True(keepAim.UiTrns && point.UiTrns);
        Hero.position = keepAim.transform.position;
        Engine.Step(2);
        Assert.False(keepAim.UiTrns);
        Assert.NotNull(Hero.GetComponent<AimActivity>());
        Hero.position = point.transform.position;
        Engine.Step(2);
        Assert.False(point.UiTrns);
        Assert.NotNull(Hero.GetComponent<IdleActivity>());
        Assert.Equal(4, Stages());
        // A wall on the climb layer sits 0.8 units ahead of the hero, one unit up and turned with
        // it, so the climb detector meets it.
        Box("ClimbWall", GameHost.Params.ClimbLayerIndex, Hero.position + Hero.forward * 0.8f + Vector3.up, new Vector3(4f, 4f, 0.2f)).transform.rotation = Hero.rotation;
        Engine.Step(2);
        Assert.Equal(5, Stages());
        // A pointer down on the press, with no pointer up, is enough to log Go4.
        EventSystem.PointerDown(press);
        Assert.Equal(6, Stages());

        // The dialog ends the last stage with Go5; two Next clicks page through the notice and
        // close it.
        dialog.InitiateDialog(LocalizationManager.GetText("NewMissionNotice"), "Go5");
        Assert.Equal("Mission 0", Label(dialog, "MissionNameField"));
        Assert.Equal("A new mission is waiting....", Label(dialog, "TextField"));
        dialog.NextClick(); dialog.NextClick();
        Assert.False(dialog.gameObject.activeSelf || Find("Stage5").activeSelf);
        // Text with no spaces, as some languages are written, is cut at the limit.
        dialog.InitiateDialog(new string('a', 40));
        Assert.Equal(new string('a', 30) + "...", Label(dialog, "TextField"));
        dialog.NextClick();
        Assert.Equal(new string('a', 10), Label(dialog, "TextField"));
    }

    /// <summary>
    /// Creates a box collider whose name and tag are both tag, on the given layer, so Find(tag)
    /// also locates it.
    /// </summary>
    static BoxCollider Box(string tag, int layer, Vector3 at, Vector3 size)
    {
        var box = Make(tag).AddComponent<BoxCollider>();
        box.tag = tag;
        box.gameObject.layer = layer;
        box.transform.position = at;
        box.size = size;
        return box;
    }

    /// <summary>
    /// Builds a trigger point that logs evt on arrival, plus a map item whose icon has a
    /// RectTransform; UiTrns on the returned MapItem tells whether that icon exists.
    /// </summary>
    static MapItem Point(Vector3 at, string evt, bool keepAim)
    {
        var go = Make("Point" + evt);
        go.transform.position = at;
        go.AddComponent<SphereCollider>().isTrigger = true;
        Sets(go.AddComponent<QuestPoint>(), "_eventType", evt, "_noSwitchToIdle", keepAim);
        Set(go.AddComponent<MapItem>(), "_uiPrefab", Engine.Prefab("Icon", g => g.AddComponent<RectTransform>()));
        return go.GetComponent<MapItem>();
    }
}
