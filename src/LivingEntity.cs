using UnityEngine;
using UnityEngine.UI;

public class LivingEntity : DistrictEntity
{
    #region Components

    protected Animator Anim;
    [HideInInspector] public Transform Tform;
    protected Transform Player;
    private Rigidbody[] _rigs;
    private UnityEngine.AI.NavMeshAgent _navAgent;

    public Slider Healthbar;

    #endregion

    public float StartingHealth;                                // The amount of health entities start the game with.
    protected float Health;                                        // The current health the entities have.
    protected bool Dead;                                        //Is the entity alive or dead
    public float Exp;

    protected float WalkSpeed = 2f;
    protected float RunSpeed = 5f;

    /// <summary>
    /// Valid only after Start has filled _rigs. It is the first Rigidbody returned by
    /// GetComponentsInChildren, which checks this object itself before its children.
    /// </summary>
    public Rigidbody MainRig => _rigs[0];

    /// <summary>
    /// Looked up on first use and cached. Unity's null check means a destroyed agent is fetched
    /// again.
    /// </summary>
    protected UnityEngine.AI.NavMeshAgent NavAgent
    {
        get
        {
            if (!_navAgent)
            {
                _navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            }

            return _navAgent;
        }
    }

    protected virtual void Awake()
    {
        Tform = transform;
        // The health bar stays hidden until the first hit. Healthbar must be assigned, or Awake
        // throws.
        Healthbar.gameObject.SetActive(false);
    }

    protected virtual void Start()
    {
        Health = StartingHealth;
        Anim = GetComponent<Animator>();
        Player = Linker.PlayerTransform;
        // Collects every body in the ragdoll and makes them kinematic so they stay still while the
        // entity is alive.
        _rigs = GetComponentsInChildren<Rigidbody>();
        EnableRigs(false);
    }

    public virtual void Update()
    {

    }

    public virtual void TakeDamage(float damage)               // Called when the enemy is damaged.
    {
        // Damage after death is ignored, so Die runs only once.
        if (Dead) { return; }

        Health -= damage;
        // The bar shows the fraction of health left. For example, 100 starting health minus 30
        // damage gives 0.7.
        Healthbar.value = Health / StartingHealth;
        Healthbar.gameObject.SetActive(true);


        if (Health <= 0f && !Dead)                          // If the enemy is hit and they aren't dead...
        {
            Die();
            return;
        }

        // Random.Range with ints excludes the upper bound, so dice is 0, 1 or 2.
        int dice = Random.Range(0, 3);                      // Create a random dice thrower.
        switch (dice)                                       // According to the dice throw.
        {
            case 0:
                break;
            case 1:
                break;
            default:
                break;
        }
    }


    private void EnableRigs(bool enable)
    {
        foreach (var rig in _rigs)
        {
            rig.isKinematic = !enable;
        }
    }

    public virtual void Die()
    {
        // The animator and agent are switched off before the bodies are switched on, so nothing
        // but physics moves the bones.
        Anim.enabled = false;                              // Disable the animator so we can use physics based ragdoll.
        NavAgent.enabled = false;                       // Disable the enemy navmesh so that we do not get physics issues.
        Healthbar.gameObject.SetActive(false);

        EnableRigs(true);

        Dead = true;                                       // Record the fact that we are no longer alive.
        // The money drop is a separate object, so it outlives the corpse.
        Destroy(gameObject, 5f);                           // Destroy out corpse after 5 seconds.
        SetStatusPoints();

        GameObject moneyDrop = Instantiate(Mayor.Instance.MoneyPrefab);
        var currentPos = Tform.position;
        currentPos.y += 0.05f;
        moneyDrop.transform.position = currentPos;
        gameObject.layer = UnityEngine.LayerMask.NameToLayer("Default");
    }

    protected virtual void SetStatusPoints()
    {

    }

}
