/*
 * Wraps a CustomSlider in a panel. Show resets the slider to zero each time, and the other methods
 * forward values or hide the panel.
 */
using UnityEngine;

public class SliderPanel : MonoBehaviour
{
    [SerializeField]
    private CustomSlider _slider;

    public void Show()
    {
        _slider.SetValue(0);
        gameObject.SetActive(true);
    }

    public void SetSliderValue(float value)
    {
        _slider.SetValue(value);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
