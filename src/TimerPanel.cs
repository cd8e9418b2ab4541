/*
 * Shows elapsed time as text. UpdateTimer truncates to whole seconds and strips the leading hours
 * part from the TimeSpan string.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimerPanel : MonoBehaviour
{
    [SerializeField]
    private Text _timerTextField;

    public void Show()
    {
        gameObject.SetActive(true);
        _timerTextField.text = "0:00";
    }

    public void UpdateTimer(float time)
    {
        TimeSpan span = TimeSpan.FromSeconds((int)time);
        string s = span.ToString();
        // Example: 125.7 becomes "00:02:05" and then "02:05". 3725 gives "01:02:05", which is
        // shown as "02:05", so the hours are dropped.
        s = s.Substring(s.IndexOf(":") + 1);
        _timerTextField.text = s;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
