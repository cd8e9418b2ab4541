/*
 * Moves the player body for each activity: running, flying, falling, aiming, climbing and jump
 * attacks. Rotating builds a camera-relative direction and slerps the body toward it; physics
 * moves push the ragdoll's main rigidbody. A shared sprint timer sets _isSprint after
 * _timeToSprint seconds of continued input in NormalMove or FlyMove, and ResetSprint cancels it.
 * Reading IsGrounded also updates the animator's grounded flag.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// this class was not meant to be as big as it is. before you start use, maybe you should
/// think about spliting it into two -other- classes.
/// </summary>
public class MovementController : MonoBehaviour {
    [SerializeField]
    private float _timeToSprint = 3f;

    [SerializeField]
    private float _jumpHeight = 5f;

    [SerializeField]
    private float _runSpeed = 1;

    [SerializeField]
    private float _sprintSpeed = 2;

    [SerializeField]
    private float _turnSmoothing = 3;

    [SerializeField]
    private float _aimTurnSmoothing = 1;

    [SerializeField]
    private float _flySpeed = 20000;

    [SerializeField]
    private float _fallSpeed;

    [SerializeField]
    private GameObject _jumpAttackCollider;

    [SerializeField]
    private float _jumpOffClimbForce = 100;

    private RagdollController _ragdoll;
    private CharAnimController _anim;
    private bool _isSprint;
    private Coroutine _sprintTimerCoroutine;
    private Vector3 _lastDirection;
    private Vector3 _lastSurfaceNormal;
    private Coroutine _jumpHitCoroutine;

    public GameObject JumpAttackCollider {
        get {
            return _jumpAttackCollider;
        }
    }

    private RagdollController Ragdoll {
        get {
            if (!_ragdoll) _ragdoll = GetComponent<RagdollController> ();
            return _ragdoll;
        }
    }

    private Rigidbody MainRig {
        get {
            return Ragdoll.MainRig;
        }
    }

    private CharAnimController Anim {
        get {
            if (!_anim) _anim = GetComponent<CharAnimController> ();
            return _anim;
        }
    }

    private Transform CamTrns {
        get {
            return Linker.CameraTransform;
        }
    }

    /// <summary>
    /// Each call with input starts the sprint timer if none is running and sprint is off. Once the
    /// timer ends, the animator speed switches from _runSpeed to _sprintSpeed, and the camera gets
    /// the same sprint state.
    /// </summary>
    public void NormalMove (float horizontal, float vertical) {
        Rotating (horizontal, vertical);

        var speed = (_isSprint) ? _sprintSpeed : _runSpeed;
        Anim.SetSpeed (speed);

        if (_sprintTimerCoroutine == null && !_isSprint) _sprintTimerCoroutine = StartCoroutine (SprintTimer ());
        Linker.OrbitCam.SetSprint (_isSprint);
    }

    /// <summary>
    /// Stopping also cancels sprint, so the next run starts at _runSpeed with a fresh timer.
    /// </summary>
    public void Stop () {
        Anim.SetSpeed (0f);
        ResetSprint ();
    }

    /// <summary>
    /// Returns the camera-relative direction; outside flight the camera forward is flattened, so
    /// looking up or down does not tilt the body.
    /// </summary>
    private Vector3 Rotating (float horizontal, float vertical, bool aim = false, bool fly = false) {
        var forward = CamTrns.TransformDirection (Vector3.forward);
        if (!fly) forward.y = 0f;
        forward = forward.normalized;

        // Horizontal perpendicular to the right of forward: forward (0,0,1) gives right (1,0,0).
        var right = new Vector3 (forward.z, 0, -forward.x);

        Vector3 targetDirection;
        float finalTurnSmoothing;
        if (aim) {
            targetDirection = forward;
            finalTurnSmoothing = _aimTurnSmoothing;
        } else {
            // Example: vertical 1 and horizontal 0.5 with the camera facing +z give (0.5,0,1),
            // left unnormalized.
            targetDirection = forward * vertical + right * horizontal;
            finalTurnSmoothing = _turnSmoothing;
        }

        // Zero input keeps the current facing, except when aiming, where the camera forward is
        // used.
        if (targetDirection != Vector3.zero || aim) {
            var targetRotation = Quaternion.LookRotation (targetDirection, Vector3.up);
            // In flight the look rotation is pitched 90° so the body lies along the direction of
            // travel.
            if (fly)
                targetRotation *= Quaternion.Euler (90f, 0f, 0f);

            // The factor finalTurnSmoothing * deltaTime gives a gradual turn: 3 at 60 fps moves 5%
            // of the way each frame.
            var newRotation = Quaternion.Slerp (MainRig.rotation, targetRotation, finalTurnSmoothing * Time.deltaTime);
            transform.rotation = newRotation;

            _lastDirection = targetDirection;
        }
        // Unless one axis is past 0.9, the body is also eased upright toward the flattened last
        // direction.
        if (!(Mathf.Abs (horizontal) > 0.9 || Mathf.Abs (vertical) > 0.9)) {
            Repositioning ();
        }
        return targetDirection;
    }

    /// <summary>
    /// Uses yaw only, removing pitch left over from flight; does nothing until some direction has
    /// been recorded.
    /// </summary>
    private void Repositioning () {
        var forward = _lastDirection;
        if (forward != Vector3.zero) {
            forward.y = 0;

            var targetRotation = Quaternion.LookRotation (forward, Vector3.up);
            var newRotation = Quaternion.Slerp (transform.rotation, targetRotation, _turnSmoothing * Time.deltaTime);
            transform.rotation = newRotation;
        }
    }

    /// <summary>
    /// Jumps only when the ground check passes; the animator performs the jump itself.
    /// </summary>
    public void Jump () {
        if (!IsGrounded) return;
        Anim.Jump ();
        if (SoundManager.Instance)
            SoundManager.Instance.PlaySound (SoundManager.SoundName.Jump);
    }

    public void StartJumpHit () {
        _jumpHitCoroutine = StartCoroutine (JumpHit ());
    }

    /// <summary>
    /// The collider appears 0.79 s after the call, with the landing effect and sound. It stays for
    /// two fixed steps, 0.04 s at Unity's default step of 0.02.
    /// </summary>
    private IEnumerator JumpHit () {
        yield return new WaitForSeconds (0.79f);
        JumpAttackCollider.SetActive (true);
        var jumpEffect = Instantiate (Linker.Params.JumpHitEffectPrefab, transform.position, Quaternion.identity);
        Destroy (jumpEffect, 0.5f);
        if (SoundManager.Instance)
            SoundManager.Instance.PlaySound (SoundManager.SoundName.Landing);
        yield return new WaitForSeconds (Time.fixedDeltaTime * 2);
        JumpAttackCollider.SetActive (false);
    }

    /// <summary>
    /// Also turns the collider off in case the coroutine was stopped inside its active window.
    /// </summary>
    public void CancelJumpHit () {
        if (_jumpHitCoroutine == null) return;
        StopCoroutine (_jumpHitCoroutine);
        JumpAttackCollider.SetActive (false);
    }

    /// <summary>
    /// setting this to false, while its already true will stop player from moving.
    /// </summary>
    public void ToFly (bool fly) {
        Anim.SetFly (fly);
        MainRig.useGravity = !fly;
        Linker.OrbitCam.SetFly (fly);
    }

    public void FlyMove (float horizontal, float vertical) {
        // Side input is scaled to 0.3, so steering turns the body more slowly than forward input
        // moves it.
        var dir = Rotating (horizontal * 0.3f, vertical, false, true);
        dir = dir.normalized;
        // Force scales with frame time and, while sprinting, with the sprint-to-run ratio: with 2
        // and 1 the push doubles.
        MainRig.AddForce (dir * _flySpeed * Time.deltaTime * ((_isSprint) ? (_sprintSpeed / _runSpeed) : 1));

        // Below 0.1 on both axes sprint is dropped; otherwise the sprint timer runs as in
        // NormalMove.
        if (Mathf.Abs (horizontal) < 0.1f && Mathf.Abs (vertical) < 0.1f) {
            ResetSprint ();
        } else {
            if (_sprintTimerCoroutine == null && !_isSprint) _sprintTimerCoroutine = StartCoroutine (SprintTimer ());
        }
        Linker.OrbitCam.SetSprint (_isSprint);
    }

    public void FallMove (float horizontal, float vertical) {
        var dir = Rotating (horizontal, vertical);
        dir = dir.normalized;
        // VelocityChange adds _fallSpeed along the input direction on every call, regardless of
        // mass.
        MainRig.AddForce (dir * _fallSpeed, ForceMode.VelocityChange);
    }

    public void ToAim (bool aim) {
        Anim.SetAim (aim);
        Linker.OrbitCam.SetAim (aim);
    }

    public void AimMove (float horizontal, float vertical) {
        Rotating (horizontal, vertical, aim : true);
        Anim.SetSpeed (_runSpeed);
    }

    /// <summary>
    /// Faces the camera's yaw plus 30°, with pitch and roll cleared.
    /// </summary>
    public void RotateToCam () {
        var rot = Quaternion.LookRotation (CamTrns.forward).eulerAngles;
        rot.x = 0f;
        rot.z = 0f;
        rot.y += 30f;
        transform.eulerAngles = rot;
    }

    public void ToClimb (bool climb) {
        Anim.SetClimb (climb);
        // Kinematic while climbing, so gravity and collisions do not pull the body off the wall.
        MainRig.isKinematic = climb;
    }

    public void ToClimbPoint (Vector3 position, Vector3 surfaceNormal) {
        _lastSurfaceNormal = surfaceNormal;
        // Keeps the body 0.25 units out from the surface, facing into it.
        transform.position = position + surfaceNormal * 0.25f;
        transform.rotation = Quaternion.LookRotation (-surfaceNormal);
    }

    public void JumpOffClimb () {
        MainRig.isKinematic = false;
        // The impulse pushes backward, away from the wall being faced.
        MainRig.AddForce (-transform.forward * _jumpOffClimbForce, ForceMode.Impulse);
        if (SoundManager.Instance)
            SoundManager.Instance.PlaySound (SoundManager.SoundName.Jump);
    }

    /// <summary>
    /// Counts down per frame. After it finishes the handle stays set, so no new timer starts until
    /// ResetSprint clears it.
    /// </summary>
    private IEnumerator SprintTimer () {
        float timer = _timeToSprint;
        while (timer > 0) {
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame ();
        }
        _isSprint = true;
    }

    private void ResetSprint () {
        _isSprint = false;
        if (_sprintTimerCoroutine == null) return;
        StopCoroutine (_sprintTimerCoroutine);
        _sprintTimerCoroutine = null;
    }

    public void RoofClimbingSupport () {
        // Pushes into the last climbed surface and upward, with y fixed at 1, scaled by frame
        // time.
        var dir = -_lastSurfaceNormal;
        dir.y = 1;
        Ragdoll.MainRig.AddForce (dir * Time.deltaTime * 2, ForceMode.VelocityChange);
    }

    public bool IsGrounded {
        get {
            // Any collider within 0.2 units of the feet other than the main collider counts as
            // ground.
            var hits = Physics.OverlapSphere (transform.position, 0.2f);
            var result = hits.Any (c => c != Ragdoll.MainColl);
            Anim.SetGrounded (result);
            return result;
        }
    }

    public float GetGroundDistance () {
        RaycastHit hit;
        // The ray starts one unit above the feet, so a body standing on ground reads about 1.
        Physics.Raycast (transform.position + Vector3.up, -Vector3.up, out hit);
        Debug.DrawRay (transform.position + Vector3.up * 0.1f, -Vector3.up);
        // When the ray hits nothing there is no ground below at any distance.
        return hit.collider ? hit.distance : Mathf.Infinity;
    }

    private void OnDrawGizmos () {
        Gizmos.DrawSphere (transform.position, 0.2f);
    }
}
