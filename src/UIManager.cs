/*
 * Scene-wide singleton that runs the in-game HUD. It shows the button set that matches the
 * player's current activity and refreshes the health, armor, experience, level, money, status and
 * ammo displays. It also routes requests to popups, dialogs, the timer, tips and ad-reward panels.
 * On Start it resets time scale, subscribes to level-ups, fills the indicators from PlayerData
 * and, if the app is unrated, schedules a rating prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using CnControls;

public class UiManager : MonoBehaviour
{
    /// <summary>
    /// Each instance's Awake overwrites this, so the last one awoken is the one stored.
    /// </summary>
    public static UiManager Instance;

    [SerializeField, Header("Game buttons")]
    private GameObject _rocketLauncherButton;
    [SerializeField]
    private GameObject _webButton;
    [SerializeField]
    private GameObject _flyButton;
    [SerializeField]
    private GameObject _jumpButton;
    [SerializeField]
    private GameObject _hitButton;
    [SerializeField]
    private GameObject _shotButton;
    [SerializeField]
    private GameObject _actionButton;
    [SerializeField]
    private SliderPanel _actionButtonSlider;
    public SliderPanel ActionButtonSlider { get { return _actionButtonSlider; } }
    [SerializeField]
    private SimpleJoystick _joystick;

    [SerializeField, Space(10), Header("Game indicators")]
    private StatusSlider _statusSlider;
    [SerializeField]
    private CustomSlider _expSlider;
    [SerializeField]
    private CustomSlider _healthSlider;
    [SerializeField]
    private CustomSlider _armorSlider;
    [SerializeField]
    private Text _levelTextField;
    [SerializeField]
    private Text _moneyTextField;
    [SerializeField]
    private TextPanel _ammoCountPanel;
    [SerializeField]
    private TimerPanel _timerPanel;
    [SerializeField]
    private TextPanel _ingameTextPanel;

    [SerializeField, Space(10), Header("Main panel")]
    private GameObject _gamePanel;

    [SerializeField, Space(10), Header("Popup panels")]
    private PopupPanel[] _popupPanels;
    [SerializeField]
    private EndPanel _endPanel;
    [SerializeField]
    private QuestCompletePanel _completePanel;
    [SerializeField]
    private CutsceneDialogWindow _cutsceneDialogWindow;
    [SerializeField]
    private TipsPanel _tipsPanel;
    [SerializeField]
    private QuestBorderWarning _questBorderWarning;
    [SerializeField]
    private TextWindow _textWindow;
    [SerializeField]
    private RewardedAdPanelScript _armorPanel;
    [SerializeField]
    private RewardedAdPanelScript _ammoPanel;

    [SerializeField, Space(10), Header("Misc")]
    private GameObject _fallEffect;
    [SerializeField]
    private AimUi _aim;
    [SerializeField]
    private GameObject _homeButton;

    private void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // RatePanel and TextWindow set time scale to 0 while open, and a scene load keeps that
        // value, so it is restored to 1 here.
        Time.timeScale = 1;
        // Removed again in OnDestroy, so the event stops reaching this manager once it is gone.
        PlayerData.LevelUp += SetLevel;
        SetLevel();
        SetExp();
        SetStatus();
        SetMoney();
        if (!PlayerData.AppRated)
            StartCoroutine(RateTimer());
        if (SoundManager.Instance)
        {
            SoundManager.Instance.SwitchMusic(SoundManager.MusicName.Game);
        }
        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.GameStarted();
        }
    }

    private IEnumerator RateTimer()
    {
        // WaitForSeconds counts scaled time, so pauses lengthen this five-minute wait.
        yield return new WaitForSeconds(300);
        // Conditions are checked again after the wait: no prompt appears if the app was rated in
        // the meantime, a quest is active, or QuestNumber is above 1.
        if (PlayerData.AppRated || QuestManager.Instance.IsQuestActive || QuestManager.QuestNumber > 1)
            yield break;
        // "Rate" must match the Id of a panel in _popupPanels, otherwise nothing is shown.
        ShowPopupPanel("Rate");
    }

    public void LoadMenuScene()
    {
        SceneManager.LoadScene("Menu");
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene("Game");
    }

    public void RestartMission()
    {
        // The flag is set before the reload so it is already in place when the Game scene loads.
        PlayerData.RestartQuest = true;
        ReloadScene();
        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.RestartClicked();
        }
    }

    public void EnableMainPanel(bool enable)
    {
        _gamePanel.SetActive(enable);
        // Releases the joystick as if the finger were lifted, so toggling the panel does not leave
        // a direction held.
        _joystick.OnPointerUp(null);
    }

    public void EnableActionButton(bool enable)
    {
        // The action button replaces the web, jump, fly and hit buttons. The rocket launcher and
        // shot buttons are left as they are.
        _webButton.SetActive(!enable);
        _jumpButton.SetActive(!enable);
        _flyButton.SetActive(!enable);
        _hitButton.SetActive(!enable);
        _actionButton.SetActive(enable);
        // The slider is only hidden when leaving action mode, and nothing here shows it.
        if (!enable)
            _actionButtonSlider.Hide();
    }

    public void OnPlayerActivitySwitch(ActivityBase activity)
    {
        _aim.OnActivitySwitch(activity);
        // Everything is hidden first and then only the set for the new activity is turned back on,
        // so an activity that matches none of the types leaves every button hidden.
        _rocketLauncherButton.SetActive(false);
        _webButton.SetActive(false);
        _jumpButton.SetActive(false);
        _flyButton.SetActive(false);
        _hitButton.SetActive(false);
        _shotButton.SetActive(false);
        _fallEffect.SetActive(false);
        _ammoCountPanel.Hide();
        if (activity is NormalActivity)
        {
            _rocketLauncherButton.SetActive(true);
            _webButton.SetActive(true);
            _jumpButton.SetActive(true);
            _flyButton.SetActive(true);
            _hitButton.SetActive(true);
        }
        else if (activity is AimActivity)
        {
            // The ammo count is visible only during AimActivity, and it is hidden again on the
            // next activity switch.
            _ammoCountPanel.Show(PlayerData.AmmoCount.ToString());
            _rocketLauncherButton.SetActive(true);
            _shotButton.SetActive(true);
        }
        else if (activity is ClimbActivity)
        {
            _jumpButton.SetActive(true);
        }
        else if (activity is RopeFlyActivity)
        {
            _fallEffect.SetActive(true);
            _jumpButton.SetActive(true);
        }
        else if (activity is FallActivity)
        {
            _fallEffect.SetActive(true);
            _webButton.SetActive(true);
        }
        else if (activity is FlyActivity)
        {
            _flyButton.SetActive(true);
        }
    }

    public void OnPauseButton()
    {
        ShowPopupPanel("Pause");
    }

    public void OnMapButton()
    {
        ShowPopupPanel("Map");
    }

    public void OnHomeButton()
    {
        SceneManager.LoadScene("Cave");
    }

    public void ShowHomeButton(bool show)
    {
        _homeButton.SetActive(show);
    }

    public void SetHealth(float amount)
    {
        _healthSlider.SetValue(amount);
    }

    public void SetArmor(float amount)
    {
        _armorSlider.SetValue(amount);
    }

    public void SetMoney()
    {
        _moneyTextField.text = string.Format("${0}", PlayerData.Money);
    }

    public void SetExp()
    {
        _expSlider.SetValue(PlayerData.Exp / PlayerData.ExpToNextLevel);
    }

    public void SetLevel()
    {
        _levelTextField.text = PlayerData.Level.ToString();
    }

    public void SetStatus()
    {
        _statusSlider.Set(PlayerData.Status);
    }

    public void SetAmmo()
    {
        _ammoCountPanel.Show(PlayerData.AmmoCount.ToString());
    }

    public void ShowTimer()
    {
        _timerPanel.Show();
    }

    public void UpdateTimer(float time)
    {
        _timerPanel.UpdateTimer(time);
    }

    public void HideTimer()
    {
        _timerPanel.Hide();
    }

    public void ShowHiddenObjectNotice()
    {

        // The count is clamped at zero before it is appended to the localised text. Example: 10
        // total and 7 collected append "3".
        int cnt = PlayerData.HiddentObjectsTotal - PlayerData.HiddenObjectsCollected;
        if (cnt < 0)
            cnt = 0;
        _ingameTextPanel.Show(LocalizationManager.GetText("HiddentObjectNotice") + cnt);
    }

    public void ShowIngameText(string text)
    {
        _ingameTextPanel.Show(text);
    }

    public void ShowEndPanel(EndType endType)
    {
        _endPanel.Show(endType);
    }

    public void ShowCompletePanel(QuestReward reward)
    {
        _completePanel.Show(reward);
    }

    public void ShowCutsceneDialog(string dialogText, Sprite characterIcon, string endEventName)
    {
        _cutsceneDialogWindow.InitiateDialog(dialogText, characterIcon, endEventName);
    }

    public void ShowTip(bool show, string tipTextItemName = "")
    {
        if (show)
        {
            // The argument is a localisation key, and the panel receives the text that
            // LocalizationManager returns for it.
            _tipsPanel.ShowTip(true, LocalizationManager.GetText(tipTextItemName));
        }
        else
        {
            _tipsPanel.ShowTip(false, string.Empty);
        }
    }

    public void ShowPopupPanel(string panelId)
    {
        // The first panel with a matching Id is used, and an unknown Id silently shows nothing.
        var panel = _popupPanels.FirstOrDefault(p => p.Id == panelId);
        if (!panel) return;
        panel.Show();
    }

    public void ShowQuestBorderWarning(bool show, QuestBase quest = null)
    {
        _questBorderWarning.Show(show, quest);
    }

    public void ShowTextWindow(string title, string text)
    {
        _textWindow.ShowText(title, text);
    }

    public void ShowVideoAdPanel(RewardPanelTypes type, IShowVideo requester)
    {
        // Any other RewardPanelTypes value is ignored.
        switch (type)
        {
            case RewardPanelTypes.Armor:
                _armorPanel.ShowPanel(type, requester);
                break;
            case RewardPanelTypes.Ammo:
                _ammoPanel.ShowPanel(type, requester);
                break;
        }
    }
    private void OnDestroy()
    {
        // Matches the subscription made in Start.
        PlayerData.LevelUp -= SetLevel;
    }

}
