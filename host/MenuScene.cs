/*
 * Builds the Menu scene from code and provides the UI helpers that the Game and Cave scenes use as
 * well. Build makes the sound manager first, then the canvas with its three background layers and
 * the MenuManager's panels. It adds the progress, social, play, settings and reward controls, then
 * the ads and analytics managers. Button and TouchButton give every control an Image and a click
 * sound. RewardPanel builds a hidden rewarded-ad offer, whose close button a caller may rewire.
 * SettingsPanel and SoundManager set up the settings controls and one audio source for each music
 * and sound name.
 */
using System;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>The Menu scene: only the objects that its scripts look up or have set in the inspector.</summary>
public static class MenuScene
{
    public static void Build()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        // Before the menu manager, so the music source has subscribed when the menu's Start asks for the menu music.
        SoundManager();
        var canvas = MakeUi("Canvas");
        canvas.AddComponent<Canvas>();

        var back = MakeUi("Background", canvas.transform);
        var head = MakeUi("Layer0", back.transform).AddComponent<HeadMenuBack>();
        // Each background layer's index matches the number in its name. Layer0 gets the
        // HeadMenuBack instead.
        Set(MakeUi("Layer4", back.transform).AddComponent<MenuBack>(), "_layerIndex", 4);
        Set(MakeUi("Layer8", back.transform).AddComponent<MenuBack>(), "_layerIndex", 8);

        var menu = Make("MenuManager").AddComponent<MenuManager>();
        // The progress panel starts active, while the loading, menu and settings panels start
        // hidden.
        menu.ProgressPanel = MakeUi("ProgressPanel", canvas.transform);
        menu.LoadingPanel = MakeUi("LoadingPanel", canvas.transform, false);
        menu.MenuPanel = MakeUi("MenuPanel", canvas.transform, false);
        menu.SettingsPanel = MakeUi("SettingsPanel", canvas.transform, false);
        Set(menu, "_progressSlider", MakeUi("ProgressSlider", menu.ProgressPanel.transform).AddComponent<Slider>());
        Set(menu, "_progressText", MakeUi("ProgressText", menu.ProgressPanel.transform).AddComponent<Text>());
        // The two social buttons start hidden. Only their objects are handed to the menu.
        Set(menu, "_vkButton", Button("VkButton", menu.MenuPanel.transform, menu.OnVkClick, false).gameObject);
        Set(menu, "_fbButton", Button("FbButton", menu.MenuPanel.transform, menu.OnFbClick, false).gameObject);
        Button("PlayButton", menu.MenuPanel.transform, menu.Play);
        // One settings method opens and closes the settings panel, depending on its flag.
        Button("SettingsButton", menu.MenuPanel.transform, () => menu.ShowSettings(true));
        Button("SettingsBackButton", menu.SettingsPanel.transform, () => menu.ShowSettings(false));
        Set(menu, "_rewardPanel", RewardPanel("ArmorRewardPanel", canvas.transform));
        SettingsPanel(menu.SettingsPanel);

        var ads = Make("AdsManager").AddComponent<AdsManager>();
        // The ads manager is given its two app ids here.
        ads.UnityId = "unity-game-id";
        ads.AppodealId = "appodeal-app-key";
        Make("AnalyticManager").AddComponent<AnalyticManager>();
    }

    public static Button Button(string name, Transform parent, Action onClick, bool active = true)
    {
        var go = MakeUi(name, parent, active);
        // The Image is what makes the control visible and lets it receive clicks.
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        go.AddComponent<PlaySoundOnClick>();
        // An Action cannot be added to a UnityEvent directly, so a lambda wraps it. The Button is
        // returned, so callers can take its gameObject or image.
        button.onClick.AddListener(() => onClick());
        return button;
    }

    /// <summary>A CnControls button of the HUD, as the scene's touch controls hold it.</summary>
    public static GameObject TouchButton(string name, string buttonName, Transform parent)
    {
        var go = MakeUi(name, parent);
        go.AddComponent<Image>();
        // ButtonName is the name that input reads for this button, as with "Jump" in the HUD.
        go.AddComponent<SimpleButton>().ButtonName = buttonName;
        go.AddComponent<PlaySoundOnClick>();
        return go;
    }

    /// <summary>A rewarded-ad offer panel: title, text, no-internet notice, watch and close buttons.</summary>
    public static T RewardPanel<T>(string name, Transform parent) where T : RewardedAdPanelScript
    {
        var panel = MakeUi(name, parent).AddComponent<T>();
        panel.PanelTitle = MakeUi("Title", panel.transform).AddComponent<Text>();
        panel.PanelText = MakeUi("Text", panel.transform).AddComponent<Text>();
        panel.NoInternetPanel = MakeUi("NoInternetPanel", panel.transform, false);
        Button("WatchButton", panel.transform, panel.OnAdClick);
        Button("CloseButton", panel.transform, panel.ClosePanel);
        // Fill runs after the title, text and no-internet fields are set. The panel starts hidden
        // until it is shown.
        Fill(panel);
        panel.gameObject.SetActive(false);
        return panel;
    }

    public static RewardedAdPanelScript RewardPanel(string name, Transform parent)
    {
        // Builds the same offer with the base panel type, for callers that need no subclass.
        return RewardPanel<RewardedAdPanelScript>(name, parent);
    }

    public static SettingsPanel SettingsPanel(GameObject holder)
    {
        var settings = holder.AddComponent<SettingsPanel>();
        // The sound and music buttons get empty click actions here.
        settings.SoundButton = Button("SoundButton", holder.transform, () => { });
        settings.MusicButton = Button("MusicButton", holder.transform, () => { });
        settings.SoundSlider = MakeUi("SoundSlider", holder.transform).AddComponent<Slider>();
        settings.MusicSlider = MakeUi("MusicSlider", holder.transform).AddComponent<Slider>();
        settings.SenseSlider = MakeUi("SenseSlider", holder.transform).AddComponent<Slider>();
        settings.SenseSlider.minValue = 0.1f;
        // Sensitivity ranges from 0.1 to 2.
        settings.SenseSlider.maxValue = 2f;
        // Each toggle button gets two sprites.
        settings.SoundButtonSprites = Sprites("Sound", 2);
        settings.MusicButtonSprites = Sprites("Music", 2);
        return settings;
    }

    /// <summary>The sound manager with its music source and one sound source for each sound name.</summary>
    public static SoundManager SoundManager()
    {
        var manager = Make("SoundManager").AddComponent<SoundManager>();
        var music = Make("Music", manager.transform).AddComponent<MusicBaseScript>();
        // One 120-second clip is made for each MusicName, in enum order, and the source loops.
        Set(music, "_musicClips", Enum.GetNames(typeof(SoundManager.MusicName)).Select(n => AudioClip.Create(n, 120f)).ToArray());
        music.GetComponent<AudioSource>().loop = true;
        foreach (SoundManager.SoundName name in Enum.GetValues(typeof(SoundManager.SoundName)))
        {
            var source = Make(name.ToString(), manager.transform).AddComponent<SoundBase>();
            Set(source, "SoundName", name);
            // Each sound name gets its own child source with a one-second clip, named after the
            // sound, so sounds with different names do not share a source.
            source.GetComponent<AudioSource>().clip = AudioClip.Create(name.ToString(), 1f);
            // The fight loop plays on until the fight ends, as the music does.
            source.GetComponent<AudioSource>().loop = name == global::SoundManager.SoundName.FightLoop;
        }
        return manager;
    }
}
