/*
 * Drives the scrolling menu background: this head layer moves like the others, clamps itself
 * between 0 and _moveDelta, and at each bound raises SetDirectionEvent so every subscribed layer,
 * itself included through MenuBack.Start, reverses together.
 */
using UnityEngine;

public class HeadMenuBack : MenuBack
{

    public static HeadMenuBack Instance;

    [SerializeField]
    private float _moveSpeed = 20f;

    [SerializeField]
    private int _moveDelta = 210;

    public delegate void EventContainer(bool direction);

    public event EventContainer SetDirectionEvent;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void Update()
    {
        base.Update();

        Vector2 newPosition = RectTrns.anchoredPosition;

        // Reaching the right bound signals backward motion and reaching 0 signals forward motion.
        if (newPosition.x >= _moveDelta)
        {
            newPosition.x = _moveDelta;
            RectTrns.anchoredPosition = newPosition;

            if (SetDirectionEvent != null)
            {
                SetDirectionEvent(true);
            }
        }
        else if (newPosition.x <= 0f)
        {
            newPosition.x = 0f;
            RectTrns.anchoredPosition = newPosition;

            if (SetDirectionEvent != null)
            {
                SetDirectionEvent(false);
            }
        }
    }

    public float GetSpeed(int layerIndex)
    {
        // Deeper layers move slower: with speed 20 and layer 2, (20 - 5) squared gives 225 units
        // per second, and layer 8 stands still.
        return Mathf.Pow(_moveSpeed - _moveSpeed * (layerIndex / 8f), 2f);
    }

}
