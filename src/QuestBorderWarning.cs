/*
 * Countdown shown while the player is outside a quest zone: Show(true) resets and starts it,
 * Show(false) hides it, and reaching zero fails the linked quest.
 */
using UnityEngine;

public class QuestBorderWarning : MonoBehaviour
{
    // LOCAL
    QuestBase _linkedQuest;

    // SERIALIZED, LOCAL
    [SerializeField]
    GameObject _ui;

    [SerializeField]
    UnityEngine.UI.Text _timerTextField;


    [SerializeField] // SERIALIZED
    float _warningTime = 15;

    float _timer;
    bool _disabled;

    public void Show(bool show, QuestBase quest = null)
    {
        // Only a change of state acts, so repeated Show(true) calls do not reset the timer.
        if (gameObject.activeSelf && !show)
        {
            gameObject.SetActive(false);
        }
        else if (!gameObject.activeSelf && show)
        {
            _ui.SetActive(true);
            _linkedQuest = quest;
            _timer = _warningTime;
            _disabled = false;
            gameObject.SetActive(true);
        }
    }

    void LateUpdate()
    {
        if (_disabled)
            return;

        _timerTextField.text = string.Format("{0}s", System.Math.Round(_timer, 1));

        _timer -= Time.deltaTime;
        if (_timer <= 0)
        {
            _ui.SetActive(false);
            // _disabled stops further ticks so that End(false) starts only once, and End later
            // deactivates this object through the passed gameObject.
            _disabled = true;
            StartCoroutine(_linkedQuest.End(false, gameObject));
        }
    }
}
