/*
 * Splits a signed status value across two sliders, each normalised by StatusPointsRange. Example:
 * with a range of 100, a value of -30 gives the evil slider 0.3 and the good slider -0.3.
 */
using UnityEngine;

public class StatusSlider : MonoBehaviour
{
    [SerializeField]
    private CustomSlider _evilSlider;
    [SerializeField]
    private CustomSlider _goodSlider;

    public void Set(float value)
    {
        _evilSlider.SetValue(-value / PlayerData.StatusPointsRange);
        _goodSlider.SetValue(value / PlayerData.StatusPointsRange);
    }
}
