using System.Collections;
using UnityEngine;

/// <summary>
/// Common class, responsible for cutscene camera manipulations 
/// </summary>
public class CameraTracker : MonoBehaviour
{
    // SERIALIZED, LOCAL

    #region serialized

    [SerializeField]
    Transform _pathHolder;

    [SerializeField]
    Transform _camTrns;

    [SerializeField]
    string _endEventName;

    [SerializeField]
    bool _endOnMainCamPosition;

    #endregion


    // SERIALIZED, GLOBAL 

    #region serialized

    [SerializeField]
    float _moveSpeed = 10;

    #endregion


    // LOCAL

    #region local props

    Camera Cam
    {
        get
        {
            if (!_cam)
                _cam = _camTrns.GetComponent<Camera>();

            return _cam;
        }
    }

    #endregion


    // LOCAL
    Camera _cam;

    int _pathIndex;

    Coroutine _currentMove;

    GameObject _endPoint;

    // GLOBAL

    #region public

    /// <summary>
    /// This goes by chain - starting camera move on path point 1, it finishes the move, calls this method for next one, etc...
    /// </summary>
    /// <param name="enable"> Sets enabled camera to perform cutscene </param>
    public void Enable(bool enable)
    {
        // Calling Enable again cancels any move in progress before the path restarts or the camera
        // switches back.
        if (_currentMove != null)
            StopCoroutine(_currentMove);

        _camTrns.gameObject.SetActive(enable);
        Linker.CameraTransform.gameObject.SetActive(!enable);

        // An extra point at the main camera pose is added so the cutscene ends where gameplay
        // resumes. It is made once; each later enable moves it to the current pose.
        if (enable && _endOnMainCamPosition)
        {
            if (!_endPoint)
                _endPoint = new GameObject("Last path point");
            _endPoint.transform.SetParent(_pathHolder);
            _endPoint.transform.SetAsLastSibling();

            _endPoint.transform.position = Linker.CameraTransform.position;
            _endPoint.transform.rotation = Linker.CameraTransform.rotation;
        }

        if (_pathHolder.childCount <= 0)
            return;

        if (enable)
        {
            SetTo(0);

            _pathIndex = 1;
            // A path with a single point ends at once without moving.
            if (_pathHolder.childCount <= _pathIndex)
            {
                OnEndReached();
                return;
            }

            _currentMove = StartCoroutine(MoveTo(_pathHolder.GetChild(_pathIndex)));
        }
    }

    /// <summary>
    /// Lerp for camera moving 
    /// </summary>
    /// <param name="target"> target transform to move to </param>
    private IEnumerator MoveTo(Transform target)
    {
        // floating point precalucations 
        float transitionTime = Vector3.Distance(_camTrns.position, target.position) / _moveSpeed;
        // Rotation speed is chosen so rotation finishes when the position does. For example, 20
        // units at speed 10 takes 2 s, so 90° turns at 45°/s. A point at the same position gives a
        // zero transitionTime, which makes this division infinite or NaN.
        float rotationSpeed = Quaternion.Angle(_camTrns.rotation, target.rotation) / transitionTime;
        float timer = transitionTime;

        while (timer > 0)
        {
            _camTrns.position = Vector3.MoveTowards(_camTrns.position, target.position, _moveSpeed * Time.deltaTime);
            _camTrns.rotation = Quaternion.RotateTowards(_camTrns.rotation, target.rotation, rotationSpeed * Time.deltaTime);

            yield return new WaitForEndOfFrame();
            // The timer counts down after the wait, so the last step may stop slightly short of
            // the target; the next move starts from there.
            timer -= Time.deltaTime;
        }

        _pathIndex++;
        if (_pathIndex >= _pathHolder.childCount)
        {
            OnEndReached();
            yield break;
        }

        // Each leg starts a new coroutine and stores it in _currentMove, so Enable always stops
        // the leg currently running.
        _currentMove = StartCoroutine(MoveTo(_pathHolder.GetChild(_pathIndex)));
    }

    /// <summary>
    /// Triggered when camera reaches the last point of its path - logs end cutscene event 
    /// </summary>
    void OnEndReached()
    {
        EventsManager.LogEvent(_endEventName);
    }

    #endregion


    // LOCAL

    #region private local

    void SetTo(int pathIndex)
    {
        // An out-of-range index leaves the camera where it is.
        if (_pathHolder.childCount <= pathIndex)
            return;

        var point = _pathHolder.GetChild(pathIndex);

        _camTrns.position = point.position;
        _camTrns.rotation = point.rotation;
    }

    [ContextMenu("Move to start")]
    public void SetToStart()
    {
        _pathIndex = 0;
        if (_pathHolder.childCount <= _pathIndex)
            return;

        SetTo(_pathIndex);
    }

    [ContextMenu("Move to next path point")]
    public void MoveNext()
    {
        _pathIndex++;
        // In the editor, stepping past the last point wraps back to the start.
        if (_pathHolder.childCount <= _pathIndex)
            SetToStart();
        else
            SetTo(_pathIndex);
    }

    #endregion


    // UNITY 

    #region unity

    void OnDrawGizmos()
    {
        if (_pathHolder.childCount <= 0)
            return;

        Vector3 prevPos = _pathHolder.GetChild(0).position;

        foreach (Transform trns in _pathHolder)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(trns.position, 0.3f);
            Gizmos.DrawLine(prevPos, trns.position);
            Gizmos.DrawRay(trns.position, trns.forward);
            prevPos = trns.position;
        }
    }

    #endregion
}
