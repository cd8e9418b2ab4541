/*
 * Ends a quest with a reward screen: Show fills base and multiplied reward texts and opens the ad
 * panel, and OnRewardedPanelClosed multiplies the reward before ShowResultPanel credits PlayerData
 * and animates the experience slider from the old level to the new. A Hide during the animation
 * jumps to final values, and a later Hide closes the panel and ends the quest.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class QuestCompletePanel : PopupPanel, IShowVideo
{
	[SerializeField] private int _rewardRate = 3;

	[SerializeField] private RewardedAdPanelScript _videoAdPanel;

	[SerializeField] private GameObject _resultPanel;

	private QuestReward _reward;

	[SerializeField] private Text _expTextField, _moneyTextField;

	[SerializeField] private Text _rewardRateTextField;
	[SerializeField] private Text _rewardExpTextField, _rewardMoneyTextField;

	[SerializeField] private Text _levelTextField;
	[SerializeField] private Image _expHaloImage;
	[SerializeField] private CustomSlider _expSlider;

	[SerializeField] private Text _resultExpTextField, _resultMoneyTextField;

	public void Show(QuestReward reward)
	{
		_videoAdPanel.ShowPanel(RewardPanelTypes.IncreaseReward, this);

		_reward = reward;

		_expTextField.text = "EXP: " + _reward.Exp;
		_moneyTextField.text = "$" + _reward.Gold;

		_rewardRateTextField.text = "x" + _rewardRate;
		_rewardExpTextField.text = "EXP: " + _reward.Exp * _rewardRate;
		_rewardMoneyTextField.text = "$" + _reward.Gold * _rewardRate;

		gameObject.SetActive(true);
	}

	public void OnRewardedPanelClosed()
	{
		// Multiplies the stored reward in place, so with rate 3, 50 exp becomes 150 before it is
		// credited.
		_reward.Exp *= _rewardRate;
		_reward.Gold *= _rewardRate;

		ShowResultPanel(true);
	}

	public void ShowResultPanel(bool reward)
	{
		_videoAdPanel.gameObject.SetActive(false);

		// Captures level and progress before crediting, because the animation needs the starting
		// point.
		_startLevel = PlayerData.Level;
		_startValue = PlayerData.Exp / (PlayerData.Exp + PlayerData.ExpToNextLevel);
		_levelTextField.text = _startLevel.ToString();
		_expSlider.SetValue(_startValue);

		PlayerData.Exp += _reward.Exp;
		PlayerData.Money += _reward.Gold;

		_resultPanel.SetActive(true);

		StartCoroutine(AnimResults());
	}

	[SerializeField]
	private float _animTime = 3f;
	private bool _isAnim;
	private int _startLevel;
	private float _startValue;

	private IEnumerator AnimResults()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound(SoundManager.SoundName.SliderFill);
		}

		_isAnim = true;

		_resultExpTextField.text = "EXP: " + "0";
		_resultMoneyTextField.text = "$" + "0";

		// Total progress to animate, counted in levels: from level 3 at 0.5 to level 4 at 0.25
		// gives 1 + (0.25 - 0.5) = 0.75.
		float additionalValue = PlayerData.Level - _startLevel
		                        + (PlayerData.Exp / (PlayerData.Exp + PlayerData.ExpToNextLevel) - _startValue);

		// With _animTime 3, that is 0.25 per second.
		float deltaValue = additionalValue / _animTime;
		float animTime = _animTime;

		while (animTime > 0f)
		{
			// Random figures flicker until FinalizeResults writes the real totals.
			_resultExpTextField.text = "EXP: " + Random.Range(100, 999);
			_resultMoneyTextField.text = "$" + Random.Range(100, 999);

			_startValue += deltaValue * Time.deltaTime;

			// Wraps the slider past full and raises the shown level, so advancing 0.75 from 0.5
			// shows one level-up.
			if (_startValue >= 1f)
			{
				_startLevel++;
				_levelTextField.text = _startLevel.ToString();
				_startValue--;
			}

			_expSlider.SetValue(_startValue);

			// Counts down a copy, so the serialized _animTime lasts for every reward.
			animTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		FinalizeResults();
	}

	private void FinalizeResults()
	{
		_isAnim = false;

		_resultExpTextField.text = "EXP: " + _reward.Exp;
		_resultMoneyTextField.text = "$" + _reward.Gold;

		_levelTextField.text = PlayerData.Level.ToString();
		// Sets the true values in case the per-frame steps overshoot or undershoot.
		_expSlider.SetValue(PlayerData.Exp / (PlayerData.Exp + PlayerData.ExpToNextLevel));

		UiManager.Instance.SetExp();
		UiManager.Instance.SetMoney();

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound(SoundManager.SoundName.Success);
		}
	}

	public override void Hide()
	{
		if (_isAnim)
		{
			StopAllCoroutines();
			FinalizeResults();
			return;
		}

		_resultPanel.SetActive(false);
		base.Hide();

		QuestManager.Instance.OnQuestEnded(true);
	}
}
