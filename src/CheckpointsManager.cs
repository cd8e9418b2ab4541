using UnityEngine;

/// <summary>
/// Runs an ordered checkpoint run and logs _endEvent once the last checkpoint is reached.
/// </summary>
public class CheckpointsManager : MonoBehaviour
{
    // LOCAL, SERIALIZED

    #region serialized

    [SerializeField]
    string _endEvent;

    [SerializeField]
    Transform _holder;

    #endregion


    // LOCAL

    #region props

    Checkpoint[] _checkpointsArray;

    // LOCAL

    int _currentIndex;

    #endregion


    // GLOBAL

    #region unity

    void OnEnable()
    {
        // Index order follows hierarchy order under _holder, so sibling order defines the route.
        // Inactive ones count too, as a finished or stopped run leaves every checkpoint inactive.
        _checkpointsArray = _holder.GetComponentsInChildren<Checkpoint>(true);
        _currentIndex = 0;

        for (int i = 0; i < _checkpointsArray.Length; i++)
        {
            _checkpointsArray[i].Init(i, this);
        }

        UpdateCheckpoints();
    }

    public void OnCheckpointReached(int index)
    {
        if (index != _currentIndex)
            return;

        _currentIndex++;

        // At the end this runs with _currentIndex equal to Length, which disables every checkpoint
        // before the manager turns itself off.
        UpdateCheckpoints();

        if (_currentIndex >= _checkpointsArray.Length)
        {
            // Turning off calls OnDisable, which unregisters all map markers again.
            gameObject.SetActive(false);
            EventsManager.LogEvent(_endEvent);
        }
    }

    /// <summary>
    /// Triggers checkpoints to check their statuses 
    /// </summary>
    void UpdateCheckpoints()
    {
        foreach (var point in _checkpointsArray)
            point.OnIndexUpdated(_currentIndex);
    }

    void OnDisable()
    {
        foreach (var point in _checkpointsArray)
            point.Disable();
    }

    #endregion
}
