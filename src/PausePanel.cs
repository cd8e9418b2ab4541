/*
 * Pauses the game behind a panel with a dancing character render, showing the restart button only
 * while a quest is active.
 */
using UnityEngine;

public class PausePanel : PopupPanel
{
	[SerializeField]
	private GameObject _restartButton;

    [SerializeField]
    private GameObject _dancingCharRender;

	public override void Show()
	{
		Time.timeScale = 0f;
	    _restartButton.SetActive(QuestManager.Instance.IsQuestActive);
        _dancingCharRender.SetActive(true);
        base.Show();
	}

	public override void Hide()
	{
		Time.timeScale = 1f;

	    _dancingCharRender.SetActive(false);
        base.Hide();
	}

    public void ShowSettings()
    {
        Hide();
        // Hide resets the time scale to 1, so it is frozen again before the settings panel opens.
        Time.timeScale = 0f;
        if (UiManager.Instance)
        {
            UiManager.Instance.ShowPopupPanel("Settings");
        }
    }
}
