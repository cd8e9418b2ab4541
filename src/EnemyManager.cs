/*
 * Central hub for one enemy. It lazily caches its sibling components, owns the single active
 * EnemyActivityBase component, and holds the state its activities share: the NPC target and the
 * point where the enemy landed. Init must supply the FightGroup before the enemy lands or dies,
 * because OnGrounded registers with it and OnDie delists from it. Landing enables navigation and
 * starts the idle activity; death removes the activity and pays out status and experience.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyManager : MonoBehaviour
{
    private NpcAnimatorController _anim;
    private NavMeshAgent _navAgent;
    private WeaponBase _weapon;
    private EnemyDescentController _descentContr;
    private DamageController _damageContr;
    private RagdollController _ragdoll;
    private SoundPlayer3D _sound;
    private Transform _targetNpc;
    private EnemyActivityBase _activity;
    private FightGroup _fightGroup;

    public Transform PlayerTransform => Linker.PlayerTransform;

    /// <summary>
    /// Each getter fetches its component on first use and fetches it again whenever the cached
    /// reference is null or destroyed.
    /// </summary>
    public NpcAnimatorController Anim
    {
        get
        {
            if (!_anim)
            {
                _anim = GetComponent<NpcAnimatorController>();
            }

            return _anim;
        }
    }

    public NavMeshAgent NavAgent
    {
        get
        {
            if (!_navAgent)
            {
                _navAgent = GetComponent<NavMeshAgent>();
            }

            return _navAgent;
        }
    }

    public WeaponBase Weapon
    {
        get
        {
            if (!_weapon)
            {
                _weapon = GetComponentInChildren<WeaponBase>();
            }

            return _weapon;
        }
    }

    public EnemyDescentController DescentContr
    {
        get
        {
            if (!_descentContr)
            {
                _descentContr = GetComponent<EnemyDescentController>();
            }

            return _descentContr;
        }
    }

    private DamageController DamageContr
    {
        get
        {
            if (!_damageContr)
            {
                _damageContr = GetComponent<DamageController>();
            }

            return _damageContr;
        }
    }

    public RagdollController Ragdoll
    {
        get
        {
            if (!_ragdoll)
            {
                _ragdoll = GetComponent<RagdollController>();
            }

            return _ragdoll;
        }
    }

    private SoundPlayer3D Sound
    {
        get
        {
            if (!_sound)
            {
                _sound = GetComponent<SoundPlayer3D>();
            }

            return _sound;
        }
    }

    /// <summary>
    /// Set by EnemyIdleActivity and cleared by EnemyShootingNpcActivity when the target leaves
    /// range.
    /// </summary>
    public Transform TargetNpc
    {
        get => _targetNpc;
        set => _targetNpc = value;
    }

    /// <summary>
    /// Recorded on landing; EnemyReturnActivity walks the enemy back to this point.
    /// </summary>
    public Vector3 DescentPoint { get; private set; }

    private void Start()
    {
        DamageContr.OnDie += OnDie;
    }

    public void Init(FightGroup group)
    {
        _fightGroup = group;
    }

    /// <summary>
    /// Only one activity component exists at a time; asking for the current type again keeps it
    /// running instead of restarting it.
    /// </summary>
    public void SwitchActivity<T>() where T : EnemyActivityBase
    {
        if (_activity is T)
        {
            return;
        }

        // The old activity is destroyed before the new one is added; DestroyImmediate on a null
        // first activity does nothing.
        DestroyImmediate(_activity);
        // AddComponent runs the new activity's OnEnable at once, so its animation starts inside
        // this call.
        _activity = gameObject.AddComponent<T>();
    }

    private void OnDie()
    {
        EventsManager.LogEvent("EnemyDead");
        _fightGroup.DelistEnemy(this);
        // Destroying the activity stops its Update, so a dead enemy neither shoots nor walks on.
        Destroy(_activity);
        PlayerData.Status += Linker.Params.EnemyStatusPoints;
        UiManager.Instance.SetStatus();
        PlayerData.Exp += Linker.Params.EnemyExpPoints;
        UiManager.Instance.SetExp();
        Sound.PlaySound(SoundManager.SoundName.EnemyDead);
    }

    public void OnGrounded()
    {
        // A drag of 1000 damps almost all velocity of the main rigidbody, so motion left over from
        // the descent stops moving the body.
        Ragdoll.MainRig.drag = 1000;
        Anim.SetGrounded(true);
        NavAgent.enabled = true;
        SwitchActivity<EnemyIdleActivity>();
        _fightGroup.AddEnemy(this);
        DescentPoint = transform.position;
    }
}
