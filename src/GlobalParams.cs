/*
 * Shared game settings stored as an asset that can be created from the asset menu. Linker.Params
 * exposes one instance so other code reads prefabs, tags, layers and tuning numbers from here. The
 * field initializers only seed newly created assets; an existing asset keeps its serialized
 * values, so editing a default here does not change an asset already in use.
 */
using UnityEngine;

[CreateAssetMenuAttribute]
public class GlobalParams : ScriptableObject {

    public GameObject RifleShotPrefab;
    public GameObject[] RifleShotEffect;

    public GameObject FlaregunMissilePrefab;
    public GameObject FlaregunMuzzleFlashPrefab;

    public GameObject ExplosionPrefab;

    public GameObject CarExplosionPrefab;

    public Material BurnedMat;
    /// <summary>
    /// Header and Space only group and separate fields in the inspector and don't change the
    /// values.
    /// </summary>
    [Header("Rope")]
    [Space(10)]   
    public LayerMask ClimbLayerMask;

    [Space(10)]
    [Header("Enemy spawn point")]
    public GameObject EnemyPrefab;

    [Header("Citizen")]
    [Space(10)]   
    public string PanicObjectTag;

    public GameObject JumpHitEffectPrefab;
	public GameObject AidsEffectPrefab;
	public GameObject HiddenEffectPrefab;
	public GameObject MoneyHeapPrefab;

    [Header("Fighting")]
    public float GroupAgroDistance = 20f;
    public float GroupSwitchTime = 3f;

    public float PlayerAttackRadius = 10f;
    public float PlayerMovingAccuracy = 0.5f;
    public float PlayerChargeSpeed = 20f;
    public float PlayerHitDistance = 1f;

    public float EnemyShootingGap = 3f;
    public float EnemyGapRange = 2f;

    public float EnemyTargetUpdateDelay = 2f;

    [Space(10)]
    [Header("Rifle")]
    public float RifleShootingDamage = 1f;
    public float RifleFireDelay = 1.5f;
    public float RifleShotLifetime = 5f;
    public float RifleShotSpeed = 50f;

    [Space(10)]
    [Header("Flaregun")]
    public float FlaregunFireDelay = 3f;
    public float FlareGunMissileLifetime = 10f;
    public float FlaregunMissileSpeed = 30f;

    /// <summary>
    /// Tag strings have to match tags defined in the project for tag comparisons to succeed.
    /// </summary>
    public string MissileTag = "Missile";

    [Header("Rocket explosion")]
    [Space(10)]
    public string ExplosionTag = "Boom";
    public float ExplosionForce = 100f;
    public float ExplosionRadius = 2f;

    /// <summary>
    /// These are layer indices, unlike ClimbLayerMask, which is a bitmask; index 9 corresponds to
    /// mask bit 1 &lt;&lt; 9 = 512.
    /// </summary>
    public int ClimbLayerIndex = 9;
    public int PullLayerIndex = 11;

    public float RopeDistance = 100f;
    public float RopeShotDelay = 1f;
    public float PullForce = 200f;
    public float RopeFlySpeed = 30f;

    /// <summary>
    /// Minimum and maximum wave counts, 2 and 6 by default.
    /// </summary>
    public int MinWavesCount = 2;
    public int MaxWavesCount = 6;
    public float WavesDelaySec = 2f;
    public float RandomDescentAngle = 60f;
    public float DescentMoveSpeed = 2f;
    public float DescentShipMoveTime = 5f;

    public float SpawnPointActivationChance = 0.3f;
    public float SpawnPointCooldownSec = 300f;

    public float CitizenWalkSpeed = 2f;
    public float CitizenRunSpeed = 6f;
    public float CitizenPanicTime = 20f;
    public float PanicAreaRadius = 10f;

    [Space(10)]
    [Header("Ship")]
    public float EngineRotationSpeedAng = 30f;
    public float ShipRotationSpeedAng = 30f;

    [Header("Misc")]
    [Space(10)]   
    public float FlyingKostilRotation = 60f;
    public float NpcDestroyAfterDeathTime = 10f;
    /// <summary>
    /// CollectableObject compares trigger colliders against these two tags to show its children or
    /// be collected.
    /// </summary>
    public string PlayerDetectorTag = "Detector";
    public string PlayerTag = "Player";
    public int PlayerLayerIndex = 12;
    public string NpcTag = "Npc";
    public string WaterTag = "Water";
    public float CarObstacleDetectionDistance = 5f;
    public float FallGroundDistance = 10f;

    /// <summary>
    /// Status points may be negative: by default a citizen is worth -5 and an enemy +1.
    /// </summary>
    public int CitizenStatusPoints = -5;
    public int EnemyStatusPoints = 1;
    public int EnemyExpPoints = 10;
}
