/*
 * Owns the player's single current activity component and swaps it in response to climb detection,
 * death and explicit requests from activities and UI. ClimbDetector events drive climbing: a steep
 * surface ahead switches to ClimbActivity, and losing it returns to NormalActivity unless a roof
 * climb is running. Death removes the activity, hands the body to the ragdoll and shows the end
 * panel after a delay. It also forwards level-up, armor and no-ammo reactions to effects, sound
 * and UI.
 */
using UnityEngine;

public class ActivityManager : MonoBehaviour, IShowVideo
{
    /// <summary>
    /// The one live activity; every switch replaces this component on the same GameObject.
    /// </summary>
    private ActivityBase _activity;
    public TrailRenderer TrailRend;
    
    private ClimbDetector _detector;
    public ClimbDetector Detector
    {
        get
        {
            if (!_detector)
            {
                _detector = GetComponentInChildren<ClimbDetector>();
            }
            return _detector;
        }
    }

    private MovementController _movement;
    private MovementController Movement
    {
        get
        {
            if (!_movement)
            {
                _movement = GetComponent<MovementController>();
            }
            return _movement;
        }
    }

    private CharDamageController _damage;
    public CharDamageController DamageCtr
    {
        get
        {
            if (!_damage)
            {
                _damage = GetComponent<CharDamageController>();
            }
            return _damage;
        }
    }

    [SerializeField]
    private GameObject _armorObj;

    [SerializeField]
    private GameObject _hitCollider;
    public GameObject HitCollider
    {
        get { return _hitCollider; }
    }

    [SerializeField]
    private RocketLauncher _flaregun;
    public RocketLauncher Flaregun
    {
        get { return _flaregun; }
    }

    [SerializeField]
    private WingsController _flyDevice;
    public WingsController FlyDevice
    {
        get { return _flyDevice; }
    }

    [SerializeField]
    private GameObject _levelUpEffect;

    public bool IsFlying
    {
        get { return _activity is FlyActivity; }
    }

    private void Awake()
    {
        // The player starts in NormalActivity before any Start runs.
        _activity = gameObject.AddComponent<NormalActivity>();
    }

    private void Start()
    {
        Detector.OnClimbDetected += OnClimbDetected;
        Detector.OnNothingToClimb += OnNothingToClimb;
        DamageCtr.OnDie += OnDie;
        // PlayerData.LevelUp is static, so it is removed again in OnDestroy; the other events
        // belong to this object's own components.
        PlayerData.LevelUp += OnLevelUp;
        if (PlayerData.ShowArmorBonus)
        {
            SetArmor(true);
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, while AddComponent runs the new activity's
    /// OnEnable at once, so the new OnEnable runs before the old activity's OnDisable.
    /// </summary>
    public void SwitchActivity<T>() where T : ActivityBase
    {
        Destroy(_activity);
        _activity = gameObject.AddComponent<T>();
        UiManager.Instance.OnPlayerActivitySwitch(_activity);
    }

    private void OnDie()
    {
        // Removing the activity stops all input handling before the ragdoll takes over.
        Destroy(_activity);
        GetComponent<Animator>().enabled = false;
        GetComponent<RagdollController>().EnableRagdoll();
        // Invoke finds End by its name, so renaming End breaks the call.
        Invoke("End", 3f);
    }

    private void End()
    {
        UiManager.Instance.ShowEndPanel(QuestManager.Instance.IsQuestActive ? EndType.MissionDeath : EndType.HeroDeath);
    }

    private void OnLevelUp()
    {
        _levelUpEffect.SetActive(true);
    }

    /// <summary>
    /// Passing false does nothing; only true plays the armor bonus sound.
    /// </summary>
    public void SetArmor(bool set)
    {
        if (set && SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.ArmorBonus);
        }
    }

    public void ToNormal()
    {
        SwitchActivity<NormalActivity>();
    }

    public void ToRocketLauncher()
    {
        SwitchActivity<AimActivity>();
    }

    public void ToFly()
    {
        SwitchActivity<FlyActivity>();
    }

    public void ToRopeFly(Vector3 target)
    {
        SwitchActivity<RopeFlyActivity>();
        (_activity as RopeFlyActivity).Init(target);
    }

    public void ToIdle()
    {
        SwitchActivity<IdleActivity>();
    }

    public void ToFall()
    {
        SwitchActivity<FallActivity>();
    }

    public void OnClimbDetected(Vector3 climbPoint, Vector3 surfaceNormal)
    {
        // && binds tighter than ||, so the grounded test applies only to NormalActivity: climbing,
        // flying and walking on the ground all ignore the wall.
        if (_activity is ClimbActivity || _activity is FlyActivity || _activity is NormalActivity && Movement.IsGrounded)
        {
            return;
        }
        // Angle between the surface normal and up: a vertical wall gives 90, a 30 degree ramp
        // gives 30.
        float angleSurface = Vector3.Angle(surfaceNormal, Vector3.up);

        // Below 85 degrees the surface counts as floor or slope, not a wall; during a rope flight
        // hitting one ends the flight in NormalActivity.
        if (angleSurface < 85f)
        {
            if (_activity is RopeFlyActivity)
            {
                SwitchActivity<NormalActivity>();
            }
            return;
        }
        // The player is placed on the wall before ClimbActivity is added, because its OnEnable
        // probes upward from the current pose.
        Movement.ToClimbPoint(climbPoint, surfaceNormal);
        SwitchActivity<ClimbActivity>();
        Movement.CancelJumpHit();
    }

    /// <summary>
    /// The detector raises this on every physics step with no hit; a roof climb has left the wall
    /// on purpose, so it keeps its activity.
    /// </summary>
    public void OnNothingToClimb()
    {
        var climbActivity = _activity as ClimbActivity;
        if (!climbActivity)
        {
            return;
        }
        if (climbActivity.IsClimbingRoof)
        {
            return;
        }
        SwitchActivity<NormalActivity>();
    }

    private void OnDestroy()
    {
        PlayerData.LevelUp -= OnLevelUp;
    }

    public void ShowNoAmmoPanel()
    {
        // This object is passed as the IShowVideo target, so OnRewardedPanelClosed is called back
        // when the panel closes.
        UiManager.Instance.ShowVideoAdPanel(RewardPanelTypes.Ammo, this);
    }

    public void OnRewardedPanelClosed()
    {
        UiManager.Instance.SetAmmo();
    }
}
