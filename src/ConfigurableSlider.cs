/*
 * Scales the input by _maxAmount before filling, so with 0.5 an input of 0.6 fills 0.3.
 */
using UnityEngine;

public class ConfigurableSlider : CustomSlider
{
    [SerializeField]
    private float _maxAmount;

    public override void SetValue(float amount)
    {
        base.SetValue(_maxAmount * amount);
    }
}
