/*
 * Starts the Menu scene in the test engine and checks its start-up and its controls. These are the
 * loading bar that waits for Unity Ads when online, the events reported to AppMetrica, the
 * managers kept across a reload, and the armor offer before play. They also include the settings
 * volumes and look sensitivity, the social button chosen by network and language, the quit key and
 * the moving background. Menu loads the scene, optionally online, and runs engine time; the checks
 * then read panels, audio sources, prefs and the event log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Just past the ten seconds that start-up waits for Unity Ads when online, so the menu is
    /// fully shown.
    /// </summary>
    private const float AdsWait = 10.1f;

    /// <summary>
    /// The default of 0.04 seconds is two 0.02-second steps; offline the bar is already full by
    /// then.
    /// </summary>
    private static MenuManager Menu(float seconds = 0.04f, bool online = false)
    {
        if (online) Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.LoadScene("Menu");
        Engine.Run(seconds);
        return MenuManager.Instance;
    }

    private static bool Reported(string ev)
    {
        // Compares against each event's text form, "Name {Key: Value}", so the parameters must
        // match as well.
        return AppMetrica.Instance.Events.Any(e => e.ToString() == ev);
    }

    private static string Progress(MenuManager menu)
    {
        return SceneKit.Get<Text>(menu, "_progressText").text;
    }

    private static void Click(string name)
    {
        // No frame is stepped here, so an effect must be immediate or the test steps the engine
        // itself.
        EventSystem.Click(Find(name));
    }

    [Fact]
    public void OfflineStartUpFillsTheBarShowsTheMenuAndPlaysTheMenuMusic()
    {
        // Offline the events come in a fixed order: Unity Ads init failure, interstitial not
        // ready, then the first scene.
        var menu = Menu();
        Assert.Equal(new[] { "UnityAds failed to init {Reason: No internet}", "Interstitial not ready {Internet reachability: False}",
            "First scene loaded {}" }, AppMetrica.Instance.Events.Select(e => e.ToString()));
        Assert.Equal("%100", Progress(menu));
        Assert.False(menu.ProgressPanel.activeSelf);
        Assert.True(menu.MenuPanel.activeSelf);
        var music = Find<AudioSource>("Music");
        Assert.Equal("MainMenu", music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void OnlineStartUpWaitsTenSecondsForUnityAdsThenShowsTheMenu()
    {
        // After 2.5 of the 10 seconds the bar shows 25 percent and the menu is still hidden.
        var menu = Menu(2.5f, true);
        Assert.True(Advertisement.isInitialized);
        Assert.Equal("%25", Progress(menu));
        Assert.True(menu.ProgressPanel.activeSelf);
        Assert.False(menu.MenuPanel.activeSelf);
        // At 10 seconds the bar completes and the init time is reported as 10.
        Engine.Run(7.5f);
        Assert.Equal("%100", Progress(menu));
        Assert.False(menu.ProgressPanel.activeSelf);
        Assert.True(menu.MenuPanel.activeSelf);
        Assert.True(Reported("Unity init time {Time: 10}"));
        Assert.True(Reported("Interstitial not ready {Internet reachability: True}"));
    }

    [Fact]
    public void OnlyTheFirstManagersSurviveAMenuReload()
    {
        Menu(AdsWait, true);
        var kept = new Component[] { AdsManager.Instance, AnalyticManager.Instance, SoundManager.Instance };
        // The duplicate AdsManager destroys itself in Awake, but its Start still runs that frame with its own
        // loader, which finds Unity Ads already initialized and fills the loading bar.
        Engine.LoadScene("Menu");
        Engine.Step(2);
        Assert.Equal(kept, new Component[] { AdsManager.Instance, AnalyticManager.Instance, SoundManager.Instance });
        // Each kept manager's object is the only one with its name, so the duplicates are gone.
        foreach (var c in kept) Assert.Single(Engine.Objects, g => g.name == c.name);
        Assert.True(Reported("UnityAds failed to init {Reason: Already inited}"));
        Assert.Single(AppMetrica.Instance.Events, e => e.Name == "First scene loaded");
        // Reloading Menu reports no session times.
        Assert.DoesNotContain(Events(), e => e.EndsWith("session time"));
        Assert.True(MenuManager.Instance.MenuPanel.activeSelf);
        Assert.True(Find<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void PlayOffersArmorShowsTheNoInternetNoticeOfflineAndClosingLoadsTheGame()
    {
        var menu = Menu();
        // Play first offers the armor video and reports that the panel was shown.
        Click("PlayButton");
        var panel = Find<RewardedAdPanelScript>("ArmorRewardPanel");
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("Bonus", panel.PanelTitle.text);
        Assert.Equal("Watch a video to start with full armor.", panel.PanelText.text);
        Assert.True(Reported("Reward panel shown {Reward type: Armor}"));

        Click("WatchButton");
        Assert.True(panel.NoInternetPanel.activeSelf);
        // The no-internet notice lasts two seconds: it is still shown at 1.9 and gone at 2.1, and
        // no reward is requested.
        Engine.Run(1.9f);
        Assert.True(panel.NoInternetPanel.activeSelf);
        Engine.Run(0.2f);
        Assert.False(panel.NoInternetPanel.activeSelf);
        Assert.DoesNotContain(Events(), e => e.StartsWith("Reward requested"));

        // Closing without watching shows the loading panel and loads Game on the next step, with
        // armor left at 0.
        Click("CloseButton");
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(menu.MenuPanel.activeSelf);
        Assert.True(menu.LoadingPanel.activeSelf);
        Assert.Equal(0f, PlayerData.CurrentArmor);
        Engine.Step(1);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WatchingOnlineReportsAMissingAdAndAFinishedVideoGivesFullArmorAndLoadsTheGame()
    {
        // Unity Ads is initialised but no ad is ready, so Watch reports the missing ad and leaves
        // the panel open.
        var menu = Menu(AdsWait, true);
        Click("PlayButton");
        Click("WatchButton");
        Assert.True(Reported("Reward not ready {Reason: Not loaded?}"));
        Assert.True(Reported("Reward requested {Reward type: Armor}"));
        Assert.True(Find("ArmorRewardPanel").activeSelf);
        Assert.Equal(0f, PlayerData.CurrentArmor);

        // A ready video that finishes sets armor to 100, sets the bonus flag and loads Game.
        Advertisement.MakeReadyForTest("rewardedVideo", ShowResult.Finished);
        Click("WatchButton");
        Assert.True(Reported("Reward finished {}"));
        Assert.Equal(100f, PlayerData.CurrentArmor);
        Assert.True(PlayerData.ShowArmorBonus);
        Assert.False(Find("ArmorRewardPanel").activeSelf);
        Assert.True(menu.LoadingPanel.activeSelf);
        Engine.Step(1);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SettingsShowTheSavedVolumesAndMuteUnmuteSetAndSaveThem()
    {
        // A saved music volume of 0 shows the Music1 sprite, and a nonzero sound volume shows the
        // Sound0 sprite.
        PlayerPrefs.SetFloat("MusicVolume", 0f);
        PlayerPrefs.SetFloat("SoundVolume", 0.5f);
        Menu();
        Click("SettingsButton");
        Engine.Step(1);
        var s = Find<SettingsPanel>("SettingsPanel");
        var music = Find<AudioSource>("Music");
        var click = Find<AudioSource>("Click");
        // The buttons' sprites, the sliders and the sources' volumes.
        void Shows(string musicSprite, string soundSprite, float musicVolume, float soundVolume)
        {
            Assert.Equal(musicSprite, s.MusicButton.image.sprite.name);
            Assert.Equal(soundSprite, s.SoundButton.image.sprite.name);
            Assert.Equal(musicVolume, s.MusicSlider.value);
            Assert.Equal(soundVolume, s.SoundSlider.value);
            Assert.Equal(musicVolume, music.volume);
            Assert.Equal(soundVolume, click.volume);
        }
        Shows("Music1", "Sound0", 0f, 0.5f);

        // Each button toggles its volume between 0 and 1: music goes from 0 to 1 and sound from
        // 0.5 to 0, and both are saved.
        Click("MusicButton");
        Click("SoundButton");
        Shows("Music0", "Sound1", 1f, 0f);
        Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("SoundVolume"));

        // A slider change sets the volume, saves it and updates the button sprite according to
        // whether the volume is zero.
        s.SoundSlider.value = 0.3f;
        Assert.Equal("Sound0", s.SoundButton.image.sprite.name);
        Assert.Equal(0.3f, click.volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("SoundVolume"));
        s.MusicSlider.value = 0f;
        Assert.Equal("Music1", s.MusicButton.image.sprite.name);
        Assert.Equal(0f, music.volume);

        // The slider's sensitivity is saved as given, the PlayerData setter caps it at 2, and a
        // slider at 0 saves 0.1.
        s.SenseSlider.value = 1.5f;
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("LookSenseMulti"));
        PlayerData.LookSenseMulti = 5f;
        Assert.Equal(2f, PlayerData.LookSenseMulti);
        s.SenseSlider.value = 0f;
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("LookSenseMulti"));
    }

    /// <summary>
    /// Russian shows the Vk button and other languages the Fb button, but only with internet;
    /// offline both buttons stay hidden.
    /// </summary>
    [Theory]
    [InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, SystemLanguage.Russian, "VkButton", "https://social.example/studio-news")]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, SystemLanguage.English, "FbButton", "https://social.example/studio-page")]
    [InlineData(NetworkReachability.NotReachable, SystemLanguage.Russian, null, null)]
    public void TheSocialButtonFollowsNetworkAndLanguageAndEscapeQuits(NetworkReachability net, SystemLanguage lang, string shown, string url)
    {
        Application.internetReachability = net;
        Application.systemLanguage = lang;
        Menu(AdsWait);
        foreach (var name in new[] { "VkButton", "FbButton" }) Assert.Equal(name == shown, Find(name).activeSelf);
        if (shown != null)
        {
            Click(shown);
            Assert.Equal(new[] { url }, Application.OpenedUrls);
        }
        Assert.False(Application.QuitRequested);
        // Escape requests quitting from the menu in every row.
        Input.PressKey(KeyCode.Escape);
        Engine.Step(1);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void BackgroundLayersMoveAtTheirSpeedsAndTurnAtTheHeadLayersBounds()
    {
        Engine.LoadScene("Menu");
        // Layer0 is the head layer whose bounds turn every layer round; Layer4 and Layer8 move at
        // their own speeds.
        var layers = new[] { "Layer0", "Layer4", "Layer8" }.Select(n => Find<RectTransform>(n)).ToArray();
        float[] X() { return layers.Select(l => l.anchoredPosition.x).ToArray(); }
        // After 0.5 seconds Layer0 has moved 200 (400 per second) and Layer4 50 (100 per second),
        // while Layer8 stays still.
        Engine.Run(0.5f);
        Assert.Equal(new[] { 200f, 50f, 0f }, X());
        Engine.Step(2);
        Assert.Equal(new[] { 210f, 50f, 0f }, X()); // clamped at 210; all turn round
        Engine.Run(0.5f);
        Assert.Equal(new[] { 10f, 0f, 0f }, X());
        Engine.Step(2);
        Assert.Equal(new[] { 0f, 0f, 0f }, X()); // clamped at 0; all turn forward again
        // One 0.02-second step forward moves Layer0 by 8 and Layer4 by 2.
        Engine.Step(1);
        Assert.Equal(new[] { 8f, 2f, 0f }, X());
    }
}
