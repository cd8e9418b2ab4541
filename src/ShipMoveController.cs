/*
 * Applies a movement force to the ship's Rigidbody and turns both the hull and its wing engines
 * toward the movement direction. Each turn step is scaled by the force's magnitude.
 */
using UnityEngine;

public class ShipMoveController : MonoBehaviour
{
    [SerializeField] private Transform[] _wingEngines;

    private Rigidbody _rig;

    private Rigidbody Rig
    {
        get
        {
            if (!_rig)
            {
                _rig = GetComponent<Rigidbody>();
            }

            return _rig;
        }
    }

    public void Move(Vector3 moveVector, bool rotate)
    {
        Rig.AddForce(moveVector);
        var moveVectorRot = Quaternion.LookRotation(moveVector).eulerAngles;
        // The engines keep the hull's current yaw but take the pitch of the movement vector.
        var myRotation = Quaternion.LookRotation(transform.forward).eulerAngles;
        myRotation.x = moveVectorRot.x;
        foreach (var engine in _wingEngines)
        {
            // RotateTowards limits each step to magnitude times the angular speed; for example,
            // magnitude 10 and EngineRotationSpeedAng 2 allow 20 degrees per call.
            engine.rotation = Quaternion.RotateTowards(engine.rotation, Quaternion.Euler(myRotation),
                moveVector.magnitude * Linker.Params.EngineRotationSpeedAng);
        }

        // For level flight, pitch and roll are removed from the target and frozen on the
        // Rigidbody; with rotate true, all constraints are cleared.
        if (!rotate)
        {
            moveVectorRot.x = 0;
            moveVectorRot.z = 0;
            Rig.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
        else
        {
            Rig.constraints = 0;
        }

        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(moveVectorRot),
            moveVector.magnitude * Linker.Params.ShipRotationSpeedAng);
    }
}
