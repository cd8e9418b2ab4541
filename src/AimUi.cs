/*
 * Swaps the aim marker's sprite whenever the active activity changes: aiming shows the gun sprite,
 * normal and falling show the web sprite, and any other activity, including null, hides the
 * marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class AimUi : MonoBehaviour
{
    [SerializeField]
    private Sprite _webAim;

    [SerializeField]
    private Sprite _gunAim;

    private Image _img;

    private Image Img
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

    public void OnActivitySwitch(ActivityBase activity)
    {
        // Activating first means only the final branch leaves the marker hidden.
        gameObject.SetActive(true);

        if (activity is AimActivity)
        {
            Img.sprite = _gunAim;
        }
        else if (activity is NormalActivity || activity is FallActivity)
        {
            Img.sprite = _webAim;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
