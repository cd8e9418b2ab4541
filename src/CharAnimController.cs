/*
 * Wraps the character's Animator behind named calls for movement, flight, aiming, climbing, rope,
 * falling, hits, dancing and defusing. Parameter names are turned into hashes once in Awake, and
 * every call then sets the matching float, bool, int or trigger by hash. The Animator is looked up
 * on first use and cached.
 */
using UnityEngine;

public class CharAnimController : MonoBehaviour
{
    [SerializeField]
    private float _speedDampTime = 0.5f;

    private Animator _anim;
    private Animator Anim
    {
        get
        {
            if (!_anim)
            {
                _anim = GetComponent<Animator>();
            }
            return _anim;
        }
    }

    /// <summary>
    /// Animator parameter hashes; they are zero until Awake fills them, so none of the setters
    /// should run before Awake.
    /// </summary>
    private int _speedFloat;
    private int _jumpTrigger;
    private int _flyBool;
    private int _groundedBool;

    private int _hFloat;
    private int _vFloat;

    private int _weaponTypeInt;
    private int _aimBool;
    private int _shotTrigger;
    private int _simpleHitTrigger;
    private int _hitTypeInt;
    private int _hitBool;
    private int _dieTrigger;

    private int _climbBool;
    private int _climbRoofTrigger;

    private int _ropeShotTrigger;
    private int _ropePullTrigger;
    private int _ropeFlyBool;

    private int _fallTrigger;
    private int _fallLandingTrigger;

    private int _danceBool;
    private int _defusingBool;

    /// <summary>
    /// Hashing once here avoids hashing the name strings on every call.
    /// </summary>
    private void Awake()
    {
        _speedFloat = Animator.StringToHash("Speed");
        _jumpTrigger = Animator.StringToHash("Jump");
        _flyBool = Animator.StringToHash("Fly");
        _groundedBool = Animator.StringToHash("Grounded");

        _hFloat = Animator.StringToHash("H");
        _vFloat = Animator.StringToHash("V");

        _weaponTypeInt = Animator.StringToHash("WeaponType");
        _aimBool = Animator.StringToHash("Aim");
        _shotTrigger = Animator.StringToHash("Shot");
        _simpleHitTrigger = Animator.StringToHash("SimpleHit");
        _hitTypeInt = Animator.StringToHash("HitType");
        _hitBool = Animator.StringToHash("Hit");
        _dieTrigger = Animator.StringToHash("Die");

        _climbBool = Animator.StringToHash("Climb");
        _climbRoofTrigger = Animator.StringToHash("ClimbRoof");

        _ropeShotTrigger = Animator.StringToHash("RopeShot");
        _ropePullTrigger = Animator.StringToHash("RopePull");
        _ropeFlyBool = Animator.StringToHash("RopeFly");

        _fallTrigger = Animator.StringToHash("Fall");
        _fallLandingTrigger = Animator.StringToHash("FallLanding");

        _danceBool = Animator.StringToHash("Dance");
        _defusingBool = Animator.StringToHash("Defusing");
    }

    /// <summary>
    /// The damped overload moves Speed toward the target over _speedDampTime seconds, using this
    /// frame's delta, so it must be called every frame to converge.
    /// </summary>
    public void SetSpeed(float speed)
    {
        Anim.SetFloat(_speedFloat, speed, _speedDampTime, Time.deltaTime);
    }

    /// <summary>
    /// Sets Speed at once, skipping the damping, for cases that must not blend.
    /// </summary>
    public void SetSpeedInstantly(float speed)
    {
        Anim.SetFloat(_speedFloat, speed);
    }

    /// <summary>
    /// H and V are set raw each frame from the activity's filtered axes.
    /// </summary>
    public void SetAxis(float h, float v)
    {
        Anim.SetFloat(_hFloat, h);
        Anim.SetFloat(_vFloat, v);
    }

    public void SetGrounded(bool grounded)
    {
        Anim.SetBool(_groundedBool, grounded);
    }

    public void Jump()
    {
        Anim.SetBool(_jumpTrigger, true);
    }

    public void SetFly(bool fly)
    {
        Anim.SetBool(_flyBool, fly);
    }

    public void SetAim(bool aim)
    {
        Anim.SetBool(_aimBool, aim);
    }

    public void Shot()
    {
        Anim.SetTrigger(_shotTrigger);
    }

    public void SetClimb(bool climb)
    {
        Anim.SetBool(_climbBool, climb);
    }

    public void RopeShot()
    {
        Anim.SetTrigger(_ropeShotTrigger);
    }

    public void RopePull()
    {
        Anim.SetTrigger(_ropePullTrigger);
    }

    public void SetRopeFly(bool ropeFly)
    {
        Anim.SetBool(_ropeFlyBool, ropeFly);
    }

    public void ClimbRoof()
    {
        Anim.SetTrigger(_climbRoofTrigger);
    }

    public void Fall()
    {
        Anim.SetTrigger(_fallTrigger);
    }

    public void Landing()
    {
        Anim.SetTrigger(_fallLandingTrigger);
    }

    public void SetDance(bool dance)
    {
        Anim.SetBool(_danceBool, dance);
    }

    /// <summary>
    /// The hit variant is chosen before the bool so the animator reads both in the same update;
    /// Random.Range with ints excludes the upper bound, giving 0 to 7.
    /// </summary>
    public void SetHit(bool hit)
    {
        if (hit)
        {
            Anim.SetInteger(_hitTypeInt, UnityEngine.Random.Range(0, 8));
        }
        Anim.SetBool(_hitBool, hit);
    }

    public void SimpleHit()
    {
        Anim.SetTrigger(_simpleHitTrigger);
    }

    public void SetDefusing(bool defusing)
    {
        Anim.SetBool(_defusingBool, defusing);
    }
}
