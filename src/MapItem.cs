/*
 * Links a world object to a minimap marker: on Start, unless auto-registration is off, it
 * registers with Minimap and spawns its marker under the map image. Minimap then moves and rotates
 * that marker each frame and may add an off-map indicator, which UnRegister and OnDestroy remove
 * along with the marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _uiPrefab;

    [SerializeField]
    private bool _disableAutoReg;

    private RectTransform _uiTrns;
    public RectTransform UiTrns
    {
        get
        {
            return _uiTrns;
        }
    }

    private Transform _physicalTrns;
    public Transform PhysicalTrns
    {
        get
        {
            if (!_physicalTrns)
            {
                _physicalTrns = transform;
            }

            return _physicalTrns;
        }
    }

    /// <summary>
    /// Minimap creates and destroys this when the marker lies outside the mask.
    /// </summary>
    [HideInInspector]
    public RectTransform UiIndicator;

    private void Start()
    {
        if (_disableAutoReg)
        {
            return;
        }

        Register();
    }

    public void Register()
    {
        if (!Minimap.Instance)
        {
            return;
        }

        // An existing marker means the item is already registered, so repeat calls spawn no
        // duplicate.
        if (_uiTrns)
        {
            return;
        }

        Minimap.Instance.RegisterMapItem(this);

        _uiTrns = Instantiate(_uiPrefab).GetComponent<RectTransform>();
        _uiTrns.SetParent(Minimap.Instance.MapImageRect);
    }

    public void UnRegister()
    {
        if (!Minimap.Instance)
        {
            return;
        }

        Minimap.Instance.UnregisterMapItem(this);

        if (_uiTrns)
        {
            Destroy(_uiTrns.gameObject);
        }

        if (UiIndicator)
        {
            Destroy(UiIndicator.gameObject);
        }
    }

    private void OnDestroy()
    {
        UnRegister();
    }

    public void ChangeSize(float size)
    {
        if (!UiTrns)
        {
            return;
        }

        Image img = UiTrns.GetComponent<Image>();
        // Resetting to the sprite's native size before scaling keeps repeated calls from
        // compounding: a 32 by 32 sprite with size 2 becomes 64 by 64 every time.
        img.SetNativeSize();
        UiTrns.sizeDelta *= size;
    }

    public void MakeTransparent(float alphaValue)
    {
        if (!UiTrns)
        {
            return;
        }

        Image img = UiTrns.GetComponent<Image>();
        Color color = img.color;
        color.a = alphaValue;
        img.color = color;
    }
}
