/*
 * Scene-wide locator: one Linker sets the static Instance in Awake, and static properties hand out
 * its inspector-assigned params, camera, player, localization asset and pools. The player's
 * CharDamageController is looked up on first use and cached statically. Every getter goes through
 * Instance, so none can be used before a Linker's Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Linker : MonoBehaviour
{
    public static Linker Instance;

    [SerializeField] private GlobalParams _params;

    [SerializeField] private ThirdPersonOrbitCam _orbitCam;
    [SerializeField] private Transform _currentCamTrns;
    [SerializeField] private Transform _playerTransform;

    [SerializeField] private TextAsset _localizationData;

    [SerializeField] private SimplePool _shotsPool;
    [SerializeField] private SimplePool _shotEffectsPool;


    public static GlobalParams Params
    {
        get { return Instance._params; }
    }

    public static Transform CameraTransform
    {
        get { return Instance._currentCamTrns; }
    }

    public static ThirdPersonOrbitCam OrbitCam
    {
        get { return Instance._orbitCam; }
    }

    public static Transform PlayerTransform
    {
        get { return Instance._playerTransform; }
    }

    /// <summary>
    /// Unity's overloaded null check treats a destroyed component as false, so the cache refetches
    /// the component after the player object is replaced.
    /// </summary>
    private static CharDamageController _playerDamageCtr;

    public static CharDamageController PlayerDamageCtr
    {
        get
        {
            if (!_playerDamageCtr) _playerDamageCtr = PlayerTransform.GetComponent<CharDamageController>();

            return _playerDamageCtr;
        }
    }


    public static TextAsset LocalizationData
    {
        get { return Instance._localizationData; }
    }

    public static SimplePool ShotsPool
    {
        get { return Instance._shotsPool; }
    }

    public static SimplePool ShotEffectsPool
    {
        get { return Instance._shotEffectsPool; }
    }

    /// <summary>
    /// A plain static that isn't stored on the instance, so a new Linker doesn't reset it.
    /// </summary>
    public static FightGroup CurrentFightGroup { get; set; }

    void Awake()
    {
        // No duplicate check: the last Linker to wake becomes Instance.
        Instance = this;
    }
}
