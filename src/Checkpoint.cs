/*
 * Shows one checkpoint of a CheckpointsManager route. On each index update it is active and full
 * size on the map when current, shown only as a smaller faded map marker when next, and hidden and
 * unregistered otherwise. A player entering its trigger reports its index to the manager.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public int Index { get; private set; }

    private MapItem MapIndicator
    {
        get
        {
            if (!_mapItem)
                _mapItem = GetComponent<MapItem>();

            return _mapItem;
        }
    }

    private CheckpointsManager _manager;

    MapItem _mapItem;

    public void Init(int index, CheckpointsManager manager)
    {
        Index = index;
        _manager = manager;
    }

    public void OnIndexUpdated(int currentIndex)
    {
        if (Index == currentIndex)
            SetAsCurrent();
        else if (Index == currentIndex + 1)
            SetAsNext();
        else
            Disable();
    }

    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag(Linker.Params.PlayerTag))
            return;

        // The manager ignores any index other than its current one, so touching a later checkpoint
        // does nothing, though the beep still plays.
        _manager.OnCheckpointReached(Index);

        if (SoundManager.Instance)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Beep);
    }

    void SetAsCurrent()
    {
        gameObject.SetActive(true);
        MapIndicator.Register();
        MapIndicator.ChangeSize(1);
        MapIndicator.MakeTransparent(1);
    }

    void SetAsNext()
    {
        gameObject.SetActive(false);
        MapIndicator.Register();
        MapIndicator.ChangeSize(0.7f);
        MapIndicator.MakeTransparent(0.7f);
    }

    public void Disable()
    {
        MapIndicator.UnRegister();
        gameObject.SetActive(false);
    }
}
