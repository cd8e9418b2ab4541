/*
 * Drives the Game scene's HUD through the test engine and checks what it shows, pauses and
 * reports. It covers the player bars and texts, the rate reminder, the pause and settings popups,
 * the rate and end panels, ad offers and in-game interstitials, minimap markers, the managers kept
 * across loads with their analytics buckets, sounds, localisation and the camera keys. Each test
 * sets PlayerData or prefs first and loads Menu before Game where managers are needed. It then
 * acts through UiManager calls, simulated clicks or engine time and compares one space-joined
 * string built by S. The class itself is the IShowVideo receiver handed to reward panels.
 */
using System.Linq;
using AppodealAds.Unity.Android;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SceneKit;
using Sound = SoundManager.SoundName;

public class HudTests : GameTest, IShowVideo
{
    /// <summary>
    /// Counts OnRewardedPanelClosed calls; the ad test expects 4 of them, one for the close button
    /// and three for the finished videos.
    /// </summary>
    private int _closed;
    void IShowVideo.OnRewardedPanelClosed() { _closed++; }

    private static UiManager Ui { get { return UiManager.Instance; } }
    /// <summary>
    /// Two steps after each load give the new scene's objects frames to run before any assertion
    /// reads them.
    /// </summary>
    private static void Load(string scene) { Engine.LoadScene(scene); Engine.Step(2); }
    /// <summary>
    /// Menu is loaded first, as a player would, so the managers it creates exist when Game starts.
    /// </summary>
    private static void Game() { Load("Menu"); Load("Game"); }
    /// <summary>
    /// Inactive children are searched too, so hidden panels can be read; First throws when no child
    /// has the name.
    /// </summary>
    private static GameObject Child(string root, string name) { return Find(root).GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject; }
    /// <summary>
    /// One frame is stepped after the click before the caller reads any state.
    /// </summary>
    private static void Click(string root, string name) { EventSystem.Click(Child(root, name)); Engine.Step(); }
    private static bool On(string name) { return Find(name).activeSelf; }
    private static AudioSource Audio(string name) { return Find<AudioSource>(name); }
    private static string Txt(string root, string name) { return Child(root, name).GetComponent<Text>().text; }
    private static float Fill(string root, string name) { return Child(root, name).GetComponent<Image>().fillAmount; }
    /// <summary>
    /// Takes the newest event with that name, so repeated reports of one event are told apart by
    /// their order.
    /// </summary>
    private static string Param(string name, string key) { return AppMetrica.Instance.Events.Last(e => e.Name == name).Parameters[key].ToString(); }
    /// <summary>
    /// Invariant culture prints floats as "0.4" rather than a locale's "0,4", so the expected
    /// strings hold on any machine.
    /// </summary>
    private static string S(params object[] values) { return string.Join(" ", values.Select(v => System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))); }
    /// <summary>
    /// The 0.01 tolerance on the difference's length absorbs float error in UI placement.
    /// </summary>
    private static void Near(Vector2 expected, Vector2 actual) { Assert.True((expected - actual).magnitude < 0.01f); }

    [Fact]
    public void HudShowsPlayerStateAndTexts()
    {
        // At level 3, 100 experience fills the experience bar to 0.4. A status of -50 fills the
        // evil half to 0.5 and leaves the good half at 0, and 40 armor fills its bar to 0.4.
        PlayerData.Level = 3; PlayerData.Exp = 100f; PlayerData.Money = 1250; PlayerData.Status = -50; PlayerData.CurrentArmor = 40f;
        Load("Menu");
        // Time left paused by the menu must be reset to 1 by loading Game; that is the first value
        // in the string below.
        Time.timeScale = 0f;
        Load("Game");
        Assert.Equal("1 3 $1250 0.4 0.5 0 1 0.4 Game True", S(Time.timeScale, Txt("UiManager", "levelTextField"), Txt("UiManager", "moneyTextField"), Fill("UiManager", "expSlider"),
            Fill("statusSlider", "evilSlider"), Fill("statusSlider", "goodSlider"), Fill("UiManager", "healthSlider"), Fill("UiManager", "armorSlider"), Audio("Music").clip.name, Audio("Music").isPlaying));
        Assert.Contains("Game scene loaded", Events());
        // Raising experience to 300 must level the player up to 4 and show the level-up effect at
        // once, with no frame stepped in between.
        PlayerData.Exp = 300f;
        Assert.Equal("4 True", S(Txt("UiManager", "levelTextField"), On("LevelUpEffect")));
        // With 5 hidden objects collected, the notice is expected to read 15 left.
        PlayerData.HiddenObjectsCollected = 5;
        Ui.ShowHiddenObjectNotice();
        Ui.ShowTip(true, "Bonus");
        Ui.ShowTimer();
        // 75.9 seconds shows as 01:15, so the fraction is dropped, not rounded up.
        Ui.UpdateTimer(75.9f);
        Assert.Equal("Hidden objects left: 15|Bonus|01:15", Txt("ingameTextPanel", "textField") + "|" + Txt("tipsPanel", "tipTextField") + "|" + Txt("timerPanel", "timerTextField"));
        Ui.ShowTip(false);
        Ui.HideTimer();
        Assert.False(On("tipsPanel") || On("timerPanel"));
    }

    /// <summary>
    /// The reminder opens after exactly 300 seconds of play. It opens only when the app is unrated,
    /// no quest is saved under CurQuest and no quest is running; each other row breaks one of
    /// these.
    /// </summary>
    [Theory]
    [InlineData(false, 0, false, true)]
    [InlineData(true, 0, false, false)]
    [InlineData(false, 1, false, false)]
    [InlineData(false, 0, true, false)]
    public void RateTimerOpensRatePanel(bool rated, int questId, bool questActive, bool opens)
    {
        PlayerData.AppRated = rated;
        PlayerPrefs.SetInt("CurQuest", questId);
        Game();
        if (questActive) QuestManager.Instance.OnQuestStart();
        // 299.9 seconds is just short of the limit, and the next 0.1 crosses it.
        Engine.Run(299.9f);
        Assert.False(On("RatePanel"));
        Engine.Run(0.1f);
        Assert.Equal(opens, On("RatePanel"));
    }

    [Fact]
    public void PopupsPauseUntilClosed()
    {
        Game();
        // A text window stops time and keeps it stopped while it is open, even after a second of
        // engine time.
        Ui.ShowTextWindow("Title", "Text");
        Engine.Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Click("textWindow", "CloseButton");
        // An unknown popup name opens nothing, so time stays at 1 and no PopupPanel or TextWindow
        // is left active.
        Ui.ShowPopupPanel("Unknown");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(Engine.Objects, g => g.activeSelf && (g.GetComponent<PopupPanel>() || g.GetComponent<TextWindow>()));
        // Reads the pause panel, time scale, restart button, dancing character and music together;
        // the restart button stays hidden outside a quest.
        System.Func<string> state = () => S(On("PausePanel"), Time.timeScale, Child("PausePanel", "RestartButton").activeSelf, On("dancingCharRender"), Audio("Music").isPlaying);
        Click("GamePanel", "PauseButton");
        Assert.Equal("True 0 False True False", state());
        Click("PausePanel", "ResumeButton");
        Assert.Equal("False 1 False False True", state());
        Click("GamePanel", "PauseButton");
        // Settings opened from the pause menu replace the pause panel and keep time stopped.
        // Closing them resumes play at scale 1 instead of going back to the pause panel.
        Click("PausePanel", "SettingsButton");
        Assert.Equal("False 0 False False False True", S(state(), On("SettingsPanel")));
        Click("SettingsPanel", "CloseButton");
        Assert.Equal("False 1 False False True False", S(state(), On("SettingsPanel")));
        // Inside a quest the restart button sets RestartQuest and reloads Game, so the log holds
        // two Game loads.
        QuestManager.Instance.OnQuestStart();
        Click("GamePanel", "PauseButton");
        Click("PausePanel", "RestartButton");
        Assert.Equal("True 2", S(PlayerData.RestartQuest, Engine.Log.Count(l => l == "Scene loaded: Game")));
    }

    [Fact]
    public void RatePanelRates()
    {
        Game();
        var rate = Find<RatePanel>("RatePanel");
        // Reads the panel's private star images and marks each one showing the filled sprite, so
        // three stars give "***--".
        System.Func<string> stars = () => string.Concat(Get<Image[]>(rate, "_starImgs").Select(s => s.sprite == Get<Sprite>(rate, "_fillStar") ? "*" : "-"));
        // Showing the panel stops time and reports a "Panel shown" rate event.
        Ui.ShowPopupPanel("Rate");
        Assert.Equal("----- 0 Panel shown", S(stars(), Time.timeScale, Param("Rate", "Rate type")));
        // Rating with three stars marks the app rated and opens dummyPanel; no URL is opened until
        // the four-star case at the end.
        Click("RatePanel", "Star3");
        Click("RatePanel", "RateButton");
        Assert.Equal("***-- Stars 3 True True", S(stars(), Param("Rate", "Rate type"), PlayerData.AppRated, On("dummyPanel")));
        Click("dummyPanel", "CloseButton");
        Assert.Equal("False 1", S(On("RatePanel"), Time.timeScale));
        PlayerData.AppRated = false;
        Ui.ShowPopupPanel("Rate");
        // Later only closes the panel, while No also marks the app rated and reports it, still
        // without opening a URL.
        Click("buttonsSet", "LaterButton");
        Assert.False(On("RatePanel"));
        Ui.ShowPopupPanel("Rate");
        Click("buttonsSet", "NoButton");
        Assert.Equal("False True 0 No clicked", S(On("RatePanel"), PlayerData.AppRated, Application.OpenedUrls.Count, Param("Rate", "Rate type")));
        Ui.ShowPopupPanel("Rate");
        // Four stars open the store link once, close the panel and resume time.
        Click("RatePanel", "Star4");
        Click("RatePanel", "RateButton");
        Assert.Equal("False 1 https://store.example/app", S(On("RatePanel"), Time.timeScale, Application.OpenedUrls.Single()));
    }

    [Fact]
    public void EndPanelFollowsEndType()
    {
        Game();
        // Reads the title, the main text and the names of the active buttons only, since
        // GetComponentsInChildren skips inactive objects by default.
        System.Func<string> shown = () => S(Txt("EndPanel", "titleTextField"), Txt("EndPanel", "mainTextField"), S(Find("EndPanel").GetComponentsInChildren<Button>().Select(b => b.name).ToArray()));
        // A 100-point hit kills the hero outside any quest, and the end panel appears about three
        // seconds later.
        Linker.PlayerDamageCtr.TakeDamage(100f);
        Engine.Run(3.1f);
        Assert.Equal("Wasted You were killed. ReviveButton MenuButton", shown());
        Ui.ShowEndPanel(EndType.MissionFailed);
        Assert.Equal("Mission failed The mission has failed. RestartButton ResumeButton MenuButton", shown());
        Click("EndPanel", "MenuButton");
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Load("Game");
        // A death during a quest offers both revive and restart; reviving reloads Game, the third
        // Game load of this test.
        QuestManager.Instance.OnQuestStart();
        Linker.PlayerDamageCtr.TakeDamage(100f);
        Engine.Run(3.1f);
        Assert.Equal("Mission over You died during the mission. ReviveButton RestartButton MenuButton", shown());
        Click("EndPanel", "ReviveButton");
        Assert.Equal(3, Engine.Log.Count(l => l == "Scene loaded: Game"));
    }

    [Fact]
    public void AdOffersGrantRewardsAndTimerShowsInterstitials()
    {
        Load("Menu");
        // The delay is set on the Menu's AdsManager before Game loads, so the in-game timer uses
        // 30 seconds.
        AdsManager.Instance.IngameAdsDelay = 30f;
        Load("Game");
        // One interstitial is loaded, so the first 30-second tick shows it and the second finds
        // none. Together with the menu's start-up report, that makes two "Interstitial not ready"
        // events.
        AndroidAppodealClient.LoadForTest(1);
        Engine.Run(29.9f);
        Assert.Empty(AndroidAppodealClient.Shown);
        Engine.Run(0.2f);
        Assert.Single(AndroidAppodealClient.Shown);
        Engine.Run(30f);
        Assert.Equal(2, Events().Count(e => e == "Interstitial not ready"));
        // These values make each reward visible: armor from 0 to full, ammo from 2 to 12, money
        // from 100 to 5100 and reward level from 4 to 5.
        PlayerData.RewardLevel = 4; PlayerData.AmmoCount = 2; PlayerData.Money = 100;
        var panel = MenuScene.RewardPanel("Offer", Find("Canvas").transform);
        var types = new[] { RewardPanelTypes.Armor, RewardPanelTypes.Ammo, RewardPanelTypes.AddMoney, RewardPanelTypes.NotEnoughtMoney };
        Assert.Equal(new[] { "Bonus: Watch a video to start with full armor.", "Out of ammo: Watch a video to get 10 flares.",
            "More money: Watch a video and get $5000 now, and $6000 next time.", "Not enough money: Not enough money. Watch a video and get $5000 now, and $6000 next time." },
            types.Select(t => { panel.ShowPanel(t, this); return panel.PanelTitle.text + ": " + panel.PanelText.text; }));
        // The engine is offline by default, so Watch shows the no-internet notice, which hides
        // itself after two seconds.
        Click("Offer", "WatchButton");
        Assert.True(panel.NoInternetPanel.activeSelf);
        Engine.Run(2f);
        Assert.False(panel.NoInternetPanel.activeSelf);
        // The app is now online, but Unity Ads was never initialised in this run, so the reward is
        // refused with that reason.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Click("Offer", "WatchButton");
        Assert.Equal("Unity not initialized", Param("Reward not ready", "Reason"));
        Click("Offer", "CloseButton");
        // Only the first three offers get a ready, finished video, so money rises by a single
        // $5000 reward.
        foreach (var type in types.Take(3))
        {
            Advertisement.MakeReadyForTest("rewardedVideo", ShowResult.Finished);
            panel.ShowPanel(type, this);
            Click("Offer", "WatchButton");
        }
        // The panel closes after each video, and full armor also fills the armor slider to 1 and
        // sets the bonus flag.
        Assert.Equal("False 100 True 1 12 5100 5 4", S(panel.gameObject.activeSelf, PlayerData.CurrentArmor, PlayerData.ShowArmorBonus, Fill("UiManager", "armorSlider"),
            PlayerData.AmmoCount, PlayerData.Money, PlayerData.RewardLevel, _closed));
    }

    [Fact]
    public void MinimapAndMapPanelPlaceMarkers()
    {
        Game();
        var item = Make("Item").AddComponent<MapItem>();
        item.transform.position = new Vector3(100f, 0f, 50f);
        item.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        // The marker prefab has a 20 by 10 sprite, so the size change below can be read from
        // sizeDelta.
        Set(item, "_uiPrefab", Engine.Prefab("Marker", g => { g.AddComponent<RectTransform>(); g.AddComponent<Image>().sprite = Sprite.Create("m", 20f, 10f); }));
        Engine.Step(2);
        var marker = item.UiTrns;
        // The item at (100, 0, 50) with a 30 degree yaw is expected at (-25, 50) on the minimap,
        // its marker turned to 60 degrees.
        Near(new Vector2(-25f, 50f), marker.anchoredPosition);
        Assert.Equal(60f, marker.eulerAngles.z, 3);
        // Opening the map stops time and copies the marker into the map rect at the same anchored
        // position; closing removes the copies and resumes time.
        Click("GamePanel", "MapButton");
        var rect = Get<RectTransform>(Find<MapPanel>("MapPanel"), "_mapRect");
        Assert.Equal(S(0, marker.anchoredPosition), S(Time.timeScale, ((RectTransform)rect.GetChild(0)).anchoredPosition));
        Click("MapPanel", "CloseButton");
        Assert.Equal("0 1", S(rect.childCount, Time.timeScale));
        // With the hero 200 units back, the map image shifts to (-100, 0). The item then falls
        // outside the minimap, so an edge indicator sits 90 units from (100, 0) along the
        // direction (-125, 50).
        Linker.PlayerTransform.position = new Vector3(0f, 0f, -200f);
        Engine.Step(2);
        Near(new Vector2(-100f, 0f), Minimap.Instance.MapImageRect.anchoredPosition);
        var edge = item.UiIndicator;
        Near(new Vector2(100f, 0f) + new Vector2(-125f, 50f).normalized * 90f, edge.anchoredPosition);
        // Once the item is back in view the indicator is destroyed, which Unity's overloaded bool
        // conversion reports as false.
        Linker.PlayerTransform.position = Vector3.zero;
        Engine.Step(2);
        Assert.False(edge);
        // Size 2 doubles the 20 by 10 sprite to 40 by 20, and the transparency call sets the
        // image's alpha.
        item.ChangeSize(2f);
        item.MakeTransparent(0.5f);
        Assert.Equal("40 20 0.5", S(marker.sizeDelta.x, marker.sizeDelta.y, marker.GetComponent<Image>().color.a));
        // Destroying the item destroys its marker as well.
        Object.Destroy(item.gameObject);
        Engine.Step(2);
        Assert.False(marker);
    }

    [Fact]
    public void ManagersSurviveAndAnalyticsReportsTimes()
    {
        // The analytic and sound managers must be the same instances after Menu reloads, and the
        // first-scene event must be reported only once.
        Game();
        var analytics = AnalyticManager.Instance;
        var sounds = SoundManager.Instance;
        Load("Menu");
        Assert.True(analytics == AnalyticManager.Instance && sounds == SoundManager.Instance);
        Assert.Single(Events(), "First scene loaded");
        // Disabling the manager reports both session times. 45 seconds of flight falls in the
        // 30-59 bucket and the short play time in 1-9.
        analytics.AddFlyTime(45f);
        analytics.enabled = false;
        Assert.Equal("1-9 30-59", S(Param("Game session time", "Ingame time"), Param("Fly session time", "Fly time")));
    }

    [Fact]
    public void TimeBucketsIncludeUpperBounds()
    {
        Load("Menu");
        // Each bucket includes its upper bound, so 9 stays in 1-9 and 60 in 30-59, while 9.5 and
        // 7200.5 move up to the next bucket; 0 has a bucket of its own.
        var times = new[] { 0f, 9f, 9.5f, 29f, 60f, 300f, 600f, 1800f, 3600f, 7200f, 7200.5f };
        Assert.Equal("0 1-9 10-29 10-29 30-59 1m-5m 5m-10m 10m-30m 30m-60m 60m-120m >120m",
            S(times.Select(t => { AnalyticManager.Instance.ReportSessionTime(t); return Param("Game session time", "Ingame time"); }).ToArray()));
    }

    [Fact]
    public void SoundsPlayAndFollowTheVolumes()
    {
        // The saved sound volume of 0.5 must reach the Punch1 source.
        PlayerPrefs.SetFloat("SoundVolume", 0.5f);
        Load("Menu");
        var sounds = SoundManager.Instance;
        sounds.PlaySound(Sound.Punch1);
        Engine.Step(10);
        // A second request while Punch1 is still playing does not restart it, so PlayCount stays
        // 1.
        sounds.PlaySound(Sound.Punch1);
        Assert.Equal("1 True 0.5", S(Audio("Punch1").PlayCount, Audio("Punch1").isPlaying, Audio("Punch1").volume));
        sounds.StopSound(Sound.Punch1);
        // The object is created inactive so the sound name is set before enabling starts the jet
        // sound; disabling it stops the sound again.
        var jet = Make("Jet", null, false);
        Set(jet.AddComponent<SoundPlayer>(), "_soundName", Sound.JetEngine);
        jet.SetActive(true);
        Assert.True(Audio("JetEngine").isPlaying && !Audio("Punch1").isPlaying);
        jet.SetActive(false);
        var npc = Make("Npc").AddComponent<AudioSource>();
        // SoundPlayer3D plays its named clip on the object's own AudioSource.
        Set(npc.gameObject.AddComponent<SoundPlayer3D>(), "_clips", new[] { new NamedClip { Clip = AudioClip.Create("Scream", 1f), SoundName = Sound.PanicScream } });
        npc.GetComponent<SoundPlayer3D>().PlaySound(Sound.PanicScream);
        Assert.Equal("False Scream True False", S(Audio("JetEngine").isPlaying, npc.clip.name, npc.isPlaying, Audio("Click").isPlaying));
        // FightLoop has not started after 3 seconds. A second request at 3.1 seconds plays
        // FightStart again, so the totals end as two starts, one loop and one end.
        sounds.PlayFightMusic(true);
        Engine.Run(3f);
        Assert.Equal(0, Audio("FightLoop").PlayCount);
        Engine.Run(0.1f);
        sounds.PlayFightMusic(true);
        Engine.Run(1f);
        Assert.True(Audio("FightLoop").isPlaying);
        sounds.PlayFightMusic(false);
        Engine.Run(3f);
        Assert.Equal("2 1 1", S(Audio("FightStart").PlayCount, Audio("FightLoop").PlayCount, Audio("FightEnd").PlayCount));
        Click("MenuPanel", "SettingsButton");
        Assert.True(Audio("Click").isPlaying);
        var settings = Find<SettingsPanel>("SettingsPanel");
        // Moving the sliders sets the manager's volumes and the matching sources at once.
        settings.MusicSlider.value = 0.3f;
        settings.SoundSlider.value = 0f;
        Assert.Equal("0.3 0.3 0 0", S(sounds.MusicVolume, Audio("Music").volume, sounds.SoundVolume, Audio("Click").volume));
    }

    [Fact]
    public void TextsFollowSystemLanguage()
    {
        // The text takes the Russian translation when its component starts; afterwards GetText
        // with an unknown language returns the English text.
        Application.systemLanguage = SystemLanguage.Russian;
        var text = Make("Title").AddComponent<Text>();
        Set(text.gameObject.AddComponent<TextLocalization>(), "_itemName", "Bonus");
        Engine.Step();
        Application.systemLanguage = SystemLanguage.Unknown;
        Assert.Equal("Бонус Bonus", S(text.text, LocalizationManager.GetText("Bonus")));
    }

    [Fact]
    public void CameraKeysSwitchHudAndCameras()
    {
        Game();
        var cam = Find("FixedCamera1");
        // Each key is held for one frame and then released, after which the HUD panel, the main
        // camera and the first fixed camera are read.
        System.Func<KeyCode, string> press = k => { Input.PressKey(k); Engine.Step(); Input.ReleaseKey(k); Engine.Step(); return S(On("GamePanel"), On("MainCamera"), cam.activeSelf); };
        // Keypad multiply hides the HUD and minus shows it again; 1 switches to the fixed camera
        // and 0 goes back to the main one.
        Assert.Equal("False True False", press(KeyCode.KeypadMultiply));
        Assert.Equal("True True False", press(KeyCode.KeypadMinus));
        Assert.Equal("True False True", press(KeyCode.Keypad1));
        Assert.Equal("True True False", press(KeyCode.Keypad0));
    }
}
