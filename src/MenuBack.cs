/*
 * Scrolls one background layer horizontally at the speed HeadMenuBack gives for its layer index,
 * flipping direction when the head layer's event fires.
 */
using UnityEngine;

public class MenuBack : MonoBehaviour
{
    [SerializeField]
    private int _layerIndex;

    protected RectTransform RectTrns;

    /// <summary>
    /// False moves the layer right and true moves it left.
    /// </summary>
    protected bool MovinBackward;

    protected virtual void Awake()
    {
        RectTrns = GetComponent<RectTransform>();
    }

    protected virtual void Start()
    {
        // Relies on HeadMenuBack.Instance being set in Awake, which runs before any Start.
        HeadMenuBack.Instance.SetDirectionEvent += SetDirection;
    }

    protected virtual void Update()
    {
        Vector2 newPosition = RectTrns.anchoredPosition;

        if (!MovinBackward)
        {
            newPosition.x += Time.deltaTime * HeadMenuBack.Instance.GetSpeed(_layerIndex);
        }
        else
        {
            newPosition.x -= Time.deltaTime * HeadMenuBack.Instance.GetSpeed(_layerIndex);
        }

        RectTrns.anchoredPosition = newPosition;
    }

    public virtual void SetDirection(bool backward)
    {
        MovinBackward = backward;
    }
}
