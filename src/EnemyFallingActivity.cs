/*
 * Moves an enemy with root motion while it is on ground. When ground is lost, it turns the enemy
 * to a random descent heading and slides it forward at DescentMoveSpeed until the raycast finds
 * ground again. _isWalking separates the walking phase from the falling phase.
 */
using UnityEngine;

public class EnemyFallingActivity : EnemyActivityBase
{
    private bool _isWalking;

    void OnEnable()
    {
        _isWalking = true;
        Manager.Anim.SetGrounded(true);
        Manager.Anim.ToRun();
        Manager.Anim.ApplyRootMotion(true);
    }

    void Update()
    {
        // Nothing here clears this condition, so OnGrounded is called every frame until something
        // disables the activity.
        if (Manager.DescentContr.IsGrounded && !_isWalking)
        {
            Manager.OnGrounded();
        }
        else if (!Manager.DescentContr.IsGrounded && _isWalking)
        {
            _isWalking = false;
            Manager.Anim.SetGrounded(false);
            Manager.Anim.ApplyRootMotion(false);
            Manager.Ragdoll.MainRig.velocity = Vector3.zero;
            transform.rotation = Manager.DescentContr.GetDescentRotation();
            // This is a one-off step of DescentMoveSpeed units that is not scaled by deltaTime,
            // unlike the per-frame movement below.
            transform.position += transform.forward * Linker.Params.DescentMoveSpeed;
        }
        else if (!_isWalking)
        {
            transform.Translate(Vector3.forward * Linker.Params.DescentMoveSpeed * Time.deltaTime);
        }
    }
}
