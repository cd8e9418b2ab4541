/*
 * Moves the cave camera smoothly to a place's camera point or to any transform, then notifies the
 * place when it arrives. Each call cancels the move in progress, so only the latest target is
 * followed.
 */
using System.Collections;
using UnityEngine;

public class CaveCamera : MonoBehaviour
{
    [SerializeField]
    private float _moveSpeed = 10f;

    private CavePlace _currentPlace;

    public void MoveTo(CavePlace place)
    {
        _currentPlace = place;
        StopAllCoroutines();
        StartCoroutine(Move(place.CamPoint));
    }

    public void MoveTo(Transform target)
    {
        // A raw transform has no place, so arrival triggers no callback.
        _currentPlace = null;
        StopAllCoroutines();
        StartCoroutine(Move(target));
    }

    private IEnumerator Move(Transform target)
    {
        // Rotation speed is scaled so rotation and travel finish together: 20 units at speed 10
        // takes 2 seconds, and a 90 degree turn then runs at 45 degrees per second.
        float transitionTime = Vector3.Distance(transform.position, target.position) / _moveSpeed;
        float rotationSpeed = Quaternion.Angle(transform.rotation, target.rotation) / transitionTime;

        float timer = transitionTime;
        // If the camera already stands at the target, the time is zero, the loop is skipped and
        // the pose snaps at once.
        while (timer > 0f)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position,
                _moveSpeed * Time.deltaTime);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, target.rotation,
                rotationSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
            timer -= Time.deltaTime;
        }
        // The snap removes any step left over when the timer runs out.
        transform.position = target.position;
        transform.rotation = target.rotation;
        if (_currentPlace)
        {
            _currentPlace.OnCamArrived();
        }
    }
}
