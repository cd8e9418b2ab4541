/*
 * Runs a hold-to-defuse action: pressing Action starts a countdown shown on the action slider,
 * plus a coroutine that keeps changing its speed. Releasing Action stops both and hides the
 * slider, so each press restarts from the full time. When the countdown ends, the player returns
 * to normal activity and the end event is logged.
 */
using System.Collections;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    // LOCAL, SERIALIZED

    #region serialized

    [SerializeField]
    string _endEvent;

    [SerializeField]
    float _defuseTime;

    #endregion


    // LOCAL

    #region PROPS

    readonly float[] _defusingSpeedVariants = {0.1f, 0.5f, 1, 3, 5};


    float _defusingSpeed;
    float _timer;

    #endregion


    // UNITY MESSAGES

    #region unity

    void Update()
    {
        if (CnControls.CnInputManager.GetButtonDown("Action"))
        {
            StartCoroutine(Defusing());
            StartCoroutine(SpeedController());
        }

        if (CnControls.CnInputManager.GetButtonUp("Action"))
        {
            StopAllCoroutines();
            UiManager.Instance.ActionButtonSlider.Hide();
        }
    }

    #endregion


    // LOCAL

    #region private

    /// <summary>
    /// Timer for defusing slider 
    /// </summary>
    private IEnumerator Defusing()
    {
        UiManager.Instance.ActionButtonSlider.Show();

        _timer = _defuseTime;

        while (_timer > 0)
        {
            // slider progress 
            UiManager.Instance.ActionButtonSlider.SetSliderValue(1 - (_timer / _defuseTime));

            // Speed scales elapsed time: with _defuseTime 10 and speed 0.5, one real second
            // removes 0.5, and the slider shows 1 - _timer/_defuseTime.
            _timer -= _defusingSpeed * Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        // return the player to normal activity and report the end of defusing
        var player = Linker.PlayerTransform.GetComponent<ActivityManager>();
        if (player)
            player.SwitchActivity<NormalActivity>();

        EventsManager.LogEvent(_endEvent);
    }

    /// <summary>
    /// Randomizes speed of the sliders, adding a skillful element to action. 
    /// </summary>
    private IEnumerator SpeedController()
    {
        // The speed changes (_defuseTime / 4) times, truncated, with random gaps of 1 to 3 whole
        // seconds, because the int Range excludes 4. With _defuseTime 10 that is two changes,
        // after which the speed stays at 5.
        for (int i = 0; i < (int) (_defuseTime / 4); i++)
        {
            if (_timer <= 0)
                yield break;

            _defusingSpeed = _defusingSpeedVariants[UnityEngine.Random.Range(0, _defusingSpeedVariants.Length)];

            yield return new WaitForSeconds(UnityEngine.Random.Range(1, 4));
        }

        _defusingSpeed = 5;
    }

    #endregion
}
