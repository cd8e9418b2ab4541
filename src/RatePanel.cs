/*
 * Rating popup that works while time is frozen. Show stops time and empties the stars. A star
 * click fills stars up to that star and swaps the choice buttons for a rate button. Rate opens
 * _appUrl for high ratings or shows a dummy panel for low ones. Hide restores time scale 1, while
 * Rate and No both mark the app as rated. Analytics calls happen only when an AnalyticManager
 * instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePanel : PopupPanel
{
    [SerializeField]
    private Sprite _emptyStar;
    [SerializeField]
    private Sprite _fillStar;
    [SerializeField]
    private string _appUrl;
    [SerializeField]
    private Image[] _starImgs;
    [SerializeField]
    private GameObject _dummyPanel;
    [SerializeField]
    private GameObject _buttonsSet;
    [SerializeField]
    private GameObject _rateButton;

    private int _starsIndex;

    public override void Show()
    {
        Time.timeScale = 0;
        _dummyPanel.SetActive(false);
        _buttonsSet.SetActive(true);
        _rateButton.SetActive(false);
        // -1 means no star has been chosen, and Rate returns early until ClickStar stores an
        // index.
        _starsIndex = -1;
        foreach (var star in _starImgs)
        {
            star.sprite = _emptyStar;
        }
        base.Show();
        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.RateInteraction("Panel shown");
        }
    }

    public override void Hide()
    {
        Time.timeScale = 1;
        base.Hide();
    }

    // Методы для кнопок
    public void ClickStar(int index)
    {
        SetStarts(index);
        _starsIndex = index;
        _buttonsSet.SetActive(false);
        _rateButton.SetActive(true);
    }

    public void Rate()
    {
        if (_starsIndex < 0)
            return;
        PlayerData.AppRated = true;
        // Indices are zero-based, so any value above 2 means the fourth star or higher was picked.
        if (_starsIndex > 2)
        {
            Application.OpenURL(_appUrl);
            Hide();
        }
        else
        {
            // A low rating still marks the app rated, but it leaves the panel open with time still
            // frozen.
            ShowDummyPanel();
        }
    }

    public void Later()
    {
        Hide();
        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.RateInteraction("Later clicked");
        }
    }

    public void No()
    {
        PlayerData.AppRated = true;
        Hide();
        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.RateInteraction("No clicked");
        }
    }

    private void ShowDummyPanel()
    {
        _dummyPanel.SetActive(true);
    }

    private void SetStarts(int index)
    {
        if (index < 0 || index >= _starImgs.Length)
            return;
        foreach (var star in _starImgs)
        {
            star.sprite = _emptyStar;
        }
        // Fills indices 0 through index. Example: index 2 fills three stars and reports "Stars 3".
        for (int i = 0; i < index + 1; i++)
        {
            _starImgs[i].sprite = _fillStar;
        }
        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.RateInteraction("Stars " + (index + 1));
        }
    }
}
