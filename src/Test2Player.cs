/*
 * Moves and turns the player from keyboard input. On a left click it charges at a random in-range
 * enemy chosen by the fight controller. A coroutine steps the player each frame toward a point
 * just short of that enemy, then calls the enemy's OnPlayerHit. While the charge runs, _isHit
 * blocks new charges and the trail is shown.
 */
using UnityEngine;
using System.Collections;

public class Test2Player : MonoBehaviour
{
    [SerializeField] private float _hitDelay = 0.5f;
    [SerializeField] private float _hitDistance = 1;
    [SerializeField] private float _movingAccuracy = 0.5f;
    [SerializeField] private float _moveSpeed = 10;
    [SerializeField] private float _rotationSpeed = 80;
    [SerializeField] private float _chargeSpeed = 20;
    private TrailRenderer _trailRend;
    private bool _isHit;
    private Test2Enemy _hitTarget;
    private float _remainDistance;

    private TrailRenderer TrailRend
    {
        get
        {
            if (!_trailRend)
            {
                _trailRend = GetComponent<TrailRenderer>();
            }

            return _trailRend;
        }
    }

    private void Update()
    {
        // Raw axes skip Unity's input smoothing, so movement starts and stops at once.
        float h = Input.GetAxisRaw("Horizontal");
        float v = Input.GetAxisRaw("Vertical");

        Move(h, v);

        if (Input.GetKey(KeyCode.E))
        {
            Rotate(true);
        }

        if (Input.GetKey(KeyCode.Q))
        {
            Rotate(false);
        }

        if (Input.GetMouseButtonDown(0))
        {
            Hit();
        }
    }

    private void Move(float h, float v)
    {
        var pos = transform.position;
        pos += transform.right * h * _moveSpeed * Time.deltaTime;
        pos += transform.forward * v * _moveSpeed * Time.deltaTime;
        transform.position = pos;
    }

    private void Rotate(bool clockwise)
    {
        var rot = transform.eulerAngles;
        // E turns clockwise and Q the other way; at 80 degrees per second, a 0.5 second press
        // turns 40 degrees.
        rot.y += _rotationSpeed * Time.deltaTime * (clockwise ? 1 : -1);
        transform.eulerAngles = rot;
    }

    private void Hit()
    {
        if (_isHit) {return;}

        _hitTarget = Test2FightController.Instance.GetTarget();
        if (!_hitTarget) {return;}

        _isHit = true;
        TrailRend.enabled = true;
        // Seeds the loop condition; if the enemy is already within _movingAccuracy, the coroutine
        // hits at once without moving.
        _remainDistance = Vector3.Distance(_hitTarget.transform.position, transform.position);
        StartCoroutine(PerformHit());
    }

    private IEnumerator PerformHit()
    {
        while (_remainDistance > _movingAccuracy)
        {
            // The end point is recomputed each frame because the enemy keeps moving toward the
            // player.
            Vector3 endPos = CalculateHitEndPosition(_hitTarget.transform);
            _remainDistance = Vector3.Distance(endPos, transform.position);
            transform.position = Vector3.MoveTowards(transform.position, endPos, _chargeSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        _isHit = false;
        TrailRend.enabled = false;
        // The enemy is only told it was hit once the charge has arrived.
        _hitTarget.OnPlayerHit();
    }

    private Vector3 CalculateHitEndPosition(Transform target)
    {
        // Stops _hitDistance short of the target on the line toward the player; with the target at
        // 0, the player at 10 and a distance of 1, the result is 1.
        return Vector3.MoveTowards(target.position, transform.position, _hitDistance);
    }
}
