/*
 * Sets an Image's fill amount directly, and subclasses override SetValue to rescale the input
 * before it reaches the fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomSlider : MonoBehaviour
{
    private Image _img;

    protected Image Img
    {
        get
        {
            if (!_img)
            {
                _img = GetComponent<Image>();
            }

            return _img;
        }
    }

    public virtual void SetValue(float amount)
    {
        Img.fillAmount = amount;
    }
}
