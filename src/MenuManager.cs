/*
 * Runs the main menu: it shows the menu once loading or ads allow, offers one link button chosen
 * by system language when online, and routes Play through an armor reward panel whose close
 * callback loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour, IShowVideo
{
	public static MenuManager Instance;

	public GameObject ProgressPanel, LoadingPanel, MenuPanel, SettingsPanel;

	[SerializeField] private RewardedAdPanelScript _rewardPanel;

	[SerializeField] private Slider _progressSlider;

	[SerializeField] private Text _progressText;

    [SerializeField]
    private GameObject _vkButton, _fbButton;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		Time.timeScale = 1f;

		// With an AdsManager present but not ready, the menu stays hidden until SetLoadingProgress
		// reaches 1.
		if (AdsManager.Instance != null)
		{
			if (AdsManager.Instance.AdsReady)
			{
                ShowMenu();
            }
		}
		else
		{
			ShowMenu();
		}

        // Only one link button appears, and none appears without a network.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                _vkButton.SetActive(true);
            }

            else
            {
                _fbButton.SetActive(true);
            }
        }

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.SwitchMusic(SoundManager.MusicName.MainMenu);
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	public void SetLoadingProgress(float value)
	{
		// Shows a truncated percentage, so 0.456 gives "%45".
		_progressText.text = "%" + (int)(value * 100.0f);
		_progressSlider.value = value;

		if (value >= 1.0f)
		{
            ShowMenu();
        }
	}

    private void ShowMenu()
    {
        ProgressPanel.SetActive(false);
        // Requests an interstitial each time the menu appears, if an AdsManager exists.
        MenuPanel.SetActive(true);
        if (AdsManager.Instance != null)
        {
            AdsManager.Instance.ShowInterstitial();
        }
    }

    public void Play()
	{
		// This object is passed as the IShowVideo target, and its OnRewardedPanelClosed switches
		// to the loading panel and loads the Game scene.
		_rewardPanel.ShowPanel(RewardPanelTypes.Armor, this);
	}
    public void OnPromoClosed()
    {
        _rewardPanel.ShowPanel(RewardPanelTypes.Armor, this);
    }

    public void OnRewardedPanelClosed()
	{
		MenuPanel.SetActive(false);
		LoadingPanel.SetActive(true);
		SceneManager.LoadScene("Game");
	}

	public void ShowSettings(bool show)
	{
		SettingsPanel.SetActive(show);
	}

    public void OnVkClick()
    {
        Application.OpenURL("https://social.example/studio-news");
    }
    public void OnFbClick()
    {
        Application.OpenURL("https://social.example/studio-page");
    }
}
