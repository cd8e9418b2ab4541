/*
 * Base popup: Show activates the panel and pauses audio, Hide restores the time scale and resumes
 * audio, and Menu and Restart hand scene changes to UiManager.
 */
using UnityEngine;

public class PopupPanel : MonoBehaviour
{
	[SerializeField]
	protected string PanelId;

	public string Id
	{
		get { return PanelId; }
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PasueAllAudio();
		}
	}

	public virtual void Hide()
	{
		Time.timeScale = 1f;
		gameObject.SetActive(false);

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.ResumePauseAudio();
		}
	}

	public virtual void Menu()
	{
        UiManager.Instance.LoadMenuScene();
    }

	public virtual void Restart()
	{
		UiManager.Instance.RestartMission();
	}
}
