/*
 * Moves a flying ship toward a destination by giving ShipMoveController a force of constant size
 * each physics step. It reports arrival through the Actor base once within one unit of the target.
 * Stop only clears IsMoving, after which no new force is added.
 */
using UnityEngine;

public class ShipActor : Actor
{
    [SerializeField] private float _moveSpeed;

    private ShipMoveController _ship;
    private Vector3 _target;

    private ShipMoveController Ship
    {
        get
        {
            if (!_ship)
            {
                _ship = GetComponent<ShipMoveController>();
            }

            return _ship;
        }
    }

    public override void SetDestination(Vector3 targetPos)
    {
        IsMoving = true;
        _target = targetPos;
    }

    private void FixedUpdate()
    {
        if (!IsMoving) return;
        var direction = _target - transform.position;
        direction.Normalize();
        // The direction is normalized, so force size does not depend on distance: _moveSpeed 500
        // at fixedDeltaTime 0.02 gives 10 per step. Passing false keeps the ship's pitch and roll
        // locked.
        Ship.Move(direction * _moveSpeed * Time.fixedDeltaTime, false);
    }

    protected override void Update()
    {
        if (!IsMoving) return;
        if (Vector3.Distance(transform.position, _target) < 1f)
        {
            OnTargetReached();
        }
    }

    public override void Stop()
    {
        IsMoving = false;
    }
}
