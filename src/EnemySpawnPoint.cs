/*
 * Runs one enemy drop site. When the player enters its detector, it may lower the ship; on arrival
 * the ship enables this object's FightGroup, spawns waves at the ship's points, then lifts off and
 * starts a cooldown. Leaving the area or a quest starting stops the waves, destroys the group's
 * enemies and raises the ship if it is down. _isShipDown and _isCooldown decide whether a new
 * entry can activate the site.
 */
using UnityEngine;
using System.Collections;
public class EnemySpawnPoint : MonoBehaviour
{
    [SerializeField]
    private SpawnPointDetector _detector;
    [SerializeField]
    private DescentShip _ship;
    private FightGroup _fightGroup;
    private bool _isShipDown;
    private bool _isCooldown;

    private Coroutine _spawnCoroutine;

    private FightGroup Group
    {
        get
        {
            if(!_fightGroup)
            {
                _fightGroup = GetComponent<FightGroup>();
            }
            return _fightGroup;
        }
    }
    void Awake()
    {
        _detector.OnPlayerTrigger += OnPlayerTrigger;
    }
    void Start()
    {
        _ship.ReadyToSpawn += OnReadyToSpawn;
        if (QuestManager.Instance)
        {
            QuestManager.Instance.QuestStart += OnQuest;
        }
    }
    void OnQuest(bool quest)
    {
        if (quest)
        {
            OnPlayerLeave();
        }
    }
    void OnPlayerTrigger(bool enter)
    {
        if (QuestManager.Instance && QuestManager.Instance.IsQuestActive)
            return;
        
        // Entry while the ship is down is ignored, so re-entering during an attack starts nothing
        // new.
        if(enter && _isShipDown)
        {
            return;
        }
        if(!enter)
        {
            OnPlayerLeave();
        }
        else
        {
            if (_isCooldown)
                return;
            // Activates when Random.value is at most the chance, so a chance of 0.3 passes about
            // 30% of entries.
            if (Random.value > Linker.Params.SpawnPointActivationChance)
                return;
            OnActivate();
        }
    }
    void OnPlayerLeave()
    {
        if (_spawnCoroutine != null)
            StopCoroutine(_spawnCoroutine);

        Group.Disable();

        if (!_isShipDown)
            return;

        
        _isShipDown = false;
        _ship.Move(true);
    }
    void OnActivate()
    {
        _isShipDown = true;
        _ship.Move(false);
    }
    void OnReadyToSpawn()
    {
        Group.Enable();

        _spawnCoroutine = StartCoroutine(SpawnWaves());
    }
    void SpawnEnemy()
    {
        var spawnPoint = _ship.GetSpawnPoint();
        var enemy = Instantiate(Linker.Params.EnemyPrefab, spawnPoint.position, spawnPoint.rotation);
        var manager = enemy.GetComponent<EnemyManager>();
        manager.Init(Group);
        manager.SwitchActivity<EnemyFallingActivity>();
        manager.Ragdoll.MainRig.drag = 0.1F;
    }
    IEnumerator SpawnWaves()
    {
        // Int Random.Range excludes its maximum, so the +1 makes MaxWavesCount reachable: 2 and 4
        // give 2, 3 or 4 waves. Each wave spawns one enemy per ship spawn point, and the delay
        // also follows the last wave.
        int wavesCount = Random.Range(Linker.Params.MinWavesCount, Linker.Params.MaxWavesCount + 1);
        var pointCount = _ship.SpawnPointsCount;
        for (int i = 0; i < wavesCount; i++)
        {
            for (int j = 0; j < pointCount; j++)
            {
                SpawnEnemy();
            }
            yield return new WaitForSeconds(Linker.Params.WavesDelaySec);
        }
        _ship.Move(true);
        _isShipDown = false;
        StartCoroutine(Timer());
    }
    IEnumerator Timer()
    {
        // Counts down in whole seconds, so a fractional cooldown rounds up: 2.5 runs three
        // one-second waits.
        float timer = Linker.Params.SpawnPointCooldownSec;
        _isCooldown = true;

        while(timer > 0)
        {
            timer -= 1;
            yield return new WaitForSeconds(1.0f);
        }
        _isCooldown = false;
    }

    void OnDestroy()
    {
        if (QuestManager.Instance)
        {
            QuestManager.Instance.QuestStart -= OnQuest;
        }
    }
}
