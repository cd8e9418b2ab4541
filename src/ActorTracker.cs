using UnityEngine;

/// <summary>
/// Walks ActorObj through the child transforms of _pathHolder in sibling order and logs
/// EndEventName after the last point.
/// </summary>
public class ActorTracker : MonoBehaviour
{
    // SERIALIZED, LOCAL

    #region serialized

    [SerializeField]
    Transform _pathHolder;

    [SerializeField]
    protected Actor ActorObj;

    [SerializeField]
    protected string EndEventName;

    #endregion


    // LOCAL

    protected int PathIndex;


    // GLOBAL

    #region public

    /// <summary>
    /// Turns corresponding actor on or off, sets initial state. 
    /// </summary>
    /// <param name="enable"> Determines wether the actor should be active or not. </param>
    public void Enable(bool enable)
    {
        // The actor is always deactivated first, so Enable(false) or an empty path leaves it
        // hidden.
        ActorObj.gameObject.SetActive(false);
        if (_pathHolder.childCount <= 0 || !enable)
            return;

        PathIndex = 0;
        ActorObj.gameObject.SetActive(true);
        ActorObj.Init(this);
        SetDestination(PathIndex);
    }

    #endregion


    // LOCAL

    #region local 

    protected void SetDestination(int index)
    {
        if (index >= _pathHolder.childCount || index < 0)
            return;

        ActorObj.SetDestination(_pathHolder.GetChild(index).position);
    }

    /// <summary>
    /// Triggered when in actor class! When called on event, actor makes new move to the next point. 
    /// </summary>
    public void OnActorReachedDestination()
    {
        // For example, with 3 points the end is reached after the third arrival, when PathIndex
        // becomes 3.
        PathIndex++;
        if (PathIndex >= _pathHolder.childCount)
        {
            OnEndReached();
            return;
        }

        ActorObj.SetDestination(_pathHolder.GetChild(PathIndex).position);
    }

    protected virtual void OnEndReached()
    {
        EventsManager.LogEvent(EndEventName);
    }

    #endregion

    #region unity

    void OnDrawGizmos()
    {
        // _pathHolder must be assigned, or drawing gizmos throws.
        if (_pathHolder.childCount <= 0)
            return;

        Vector3 prevPos = _pathHolder.GetChild(0).position;

        foreach (Transform trns in _pathHolder)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(trns.position, 0.3f);
            Gizmos.DrawLine(prevPos, trns.position);
            prevPos = trns.position;
        }
    }

    #endregion

}
