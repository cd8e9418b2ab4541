using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

public class EnemyTests : GameTest
{
    GlobalParams P => GameHost.Params;
    Transform Hero => Linker.PlayerTransform;

    static GameObject Body(string name, Transform parent = null)
    {
        var go = Make(name, parent);
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>().center = Vector3.up;
        go.AddComponent<Animator>();
        return go;
    }

    static void Sounds(GameObject go, params SoundManager.SoundName[] names)
    {
        go.AddComponent<AudioSource>();
        Set(go.AddComponent<SoundPlayer3D>(), "_clips", names.Select(n => new NamedClip { SoundName = n, Clip = AudioClip.Create(n.ToString(), 1f) }).ToArray());
    }

    /// <summary>The Game scene on a ground box, with an enemy prefab and shot pools.</summary>
    void Game()
    {
        P.EnemyPrefab = Engine.Prefab("Enemy", g => EnemyParts(g));
        Engine.LoadScene("Game");
        Engine.Build(() =>
        {
            var ground = Make("Ground").AddComponent<BoxCollider>();
            ground.size = new Vector3(400f, 1f, 400f);
            ground.transform.position = Vector3.down * 0.5f;
            var shots = Get<SimplePool>(Linker.Instance, "_shotsPool");
            var effects = Get<SimplePool>(Linker.Instance, "_shotEffectsPool");
            for (int i = 0; i < 3; i++)
            {
                var shot = Make("Shot", null, false);
                shot.AddComponent<Rigidbody>().isKinematic = true;
                shot.AddComponent<SphereCollider>().isTrigger = true;
                shot.AddComponent<RifleShot>();
                Get<System.Collections.Generic.List<GameObject>>(shots, "_pool").Add(shot);
                var effect = Make("ShotEffect", null, false);
                effect.AddComponent<ParticleSystem>();
                effect.AddComponent<PooledParticle>();
                Get<System.Collections.Generic.List<GameObject>>(effects, "_pool").Add(effect);
            }
        });
    }

    static void EnemyParts(GameObject g)
    {
        g.AddComponent<Rigidbody>();
        g.AddComponent<CapsuleCollider>().center = Vector3.up;
        g.AddComponent<Animator>();
        g.AddComponent<NpcAnimatorController>();
        g.AddComponent<NavMeshAgent>().enabled = false;
        g.AddComponent<EnemyDescentController>();
        g.AddComponent<RagdollController>();
        g.AddComponent<NpcDamageController>();
        Sounds(g, SoundManager.SoundName.EnemyDead);
        g.AddComponent<EnemyManager>();
        var rifle = Make("Rifle", g.transform);
        Sounds(rifle, SoundManager.SoundName.LaserRifleShot);
        Set(rifle.AddComponent<Rifle>(), "ShotOriginPoint", Make("Muzzle", rifle.transform).transform);
        rifle.transform.localPosition = new Vector3(0f, 1.4f, 0.5f);
    }

    /// <summary>A spawn point at z 40 with its detector (holding z 10..70) and a hidden ship whose two spawn points hang 19 m up.</summary>
    EnemySpawnPoint SpawnPoint()
    {
        EnemySpawnPoint point = null;
        Engine.Build(() =>
        {
            var go = Make("SpawnPoint");
            go.transform.position = new Vector3(0f, 0f, 40f);
            go.AddComponent<FightGroup>().enabled = false;
            var detector = Make("Detector", go.transform);
            var box = detector.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(60f, 100f, 60f);
            var ship = Make("Ship", null, false).AddComponent<DescentShip>();
            ship.transform.position = new Vector3(0f, 50f, 40f);
            Set(ship, "_highPosition", new Vector3(0f, 50f, 40f));
            Set(ship, "_lowPosition", new Vector3(0f, 20f, 40f));
            Set(ship, "_spawnPoints", new[] { -2f, 2f }.Select(x => { var t = Make("Drop", ship.transform).transform; t.localPosition = new Vector3(x, -1f, 0f); return t; }).ToArray());
            point = go.AddComponent<EnemySpawnPoint>();
            Set(point, "_detector", detector.AddComponent<SpawnPointDetector>());
            Set(point, "_ship", ship);
        });
        return point;
    }

    void Raid()
    {
        Random.InitState(8);
        P.SpawnPointActivationChance = 1f;
        P.DescentShipMoveTime = 1f;
        P.MinWavesCount = P.MaxWavesCount = 2;
        P.WavesDelaySec = 1f;
        P.SpawnPointCooldownSec = 2f;
        Game();
        SpawnPoint();
        Engine.Step(2);
    }

    void Enter(bool enter)
    {
        Hero.position = new Vector3(0f, 0f, enter ? 15f : 0f);
        Engine.Step(2);
    }

    static List<EnemyManager> Enemies(FightGroup group) { return Get<List<EnemyManager>>(group, "_enemyList"); }

    [Fact]
    public void RaidLowersTheShipDropsWavesThatLandInTheGroupThenLeavesForACooldown()
    {
        Raid();
        var ship = Find("Ship");
        var group = Find<FightGroup>("SpawnPoint");
        Enter(true);
        Engine.Run(0.46f);
        Assert.True(ship.activeSelf && !group.enabled);
        Assert.InRange(ship.transform.position.y, 34f, 36f);
        Engine.Run(0.6f);
        Assert.Equal(20f, ship.transform.position.y, 3);
        Assert.Same(group, Linker.CurrentFightGroup);
        Engine.Run(3.5f);
        Assert.Equal(4, Enemies(group).Count);
        foreach (var e in Enemies(group))
        {
            Assert.True(e.GetComponent<EnemyIdleActivity>() && e.NavAgent.enabled && e.Ragdoll.MainRig.drag == 1000f);
            Assert.Equal(e.transform.position, e.DescentPoint);
            Assert.Equal(0f, e.DescentPoint.y, 2);
            Assert.True(new[] { -2f, 2f }.Min(x => Vector3.Distance(e.DescentPoint, new Vector3(x, 0f, 40f))) > P.DescentMoveSpeed);
            Assert.InRange(Vector3.Angle(e.transform.forward, Vector3.forward), 0f, P.RandomDescentAngle);
        }
        Assert.False(ship.activeSelf);
        Assert.Equal(50f, ship.transform.position.y, 3);
        Enter(false);
        Enter(true);
        Assert.False(ship.activeSelf);
        Engine.Run(0.5f);
        Enter(false);
        Enter(true);
        Assert.True(ship.activeSelf);
    }

    [Fact]
    public void LeavingOrAQuestStartingEndsTheRaid()
    {
        Raid();
        var ship = Find("Ship");
        var group = Find<FightGroup>("SpawnPoint");
        Enter(true);
        Engine.Run(1.5f);
        Enter(false);
        Engine.Run(3f);
        Assert.Empty(Object.FindObjectsOfType<EnemyManager>());
        Assert.False(ship.activeSelf || group.enabled);
        Enter(true);
        Engine.Run(1.5f);
        Assert.NotEmpty(Object.FindObjectsOfType<EnemyManager>());
        QuestManager.Instance.OnQuestStart();
        Engine.Run(3f);
        Assert.Empty(Object.FindObjectsOfType<EnemyManager>());
        Assert.False(ship.activeSelf || group.enabled);
        Enter(false);
        Enter(true);
        Assert.False(ship.activeSelf);
    }

    /// <summary>A quest fight at z 30 (its group enabled, as a quest holds it) with enemies at the given x, activated.</summary>
    QuestFightController QuestFight(params float[] xs)
    {
        QuestFightController fight = null;
        Engine.Build(() =>
        {
            MenuScene.SoundManager();
            var go = Make("QuestFight", null, false);
            go.transform.position = new Vector3(0f, 0f, 30f);
            fight = go.AddComponent<QuestFightController>();
            Set(fight, "_fightGroup", go.AddComponent<FightGroup>());
            Set(fight, "_enemyArray", xs.Select(x => Object.Instantiate(P.EnemyPrefab, new Vector3(x, 0f, 30f), Quaternion.identity, go.transform).GetComponent<EnemyManager>()).ToArray());
        });
        fight.gameObject.SetActive(true);
        return fight;
    }

    static bool Playing(string sound) { return Find<AudioSource>(sound).isPlaying; }

    static int Shots(EnemyManager e) { return e.GetComponent<Animator>().TriggerLog.Count(t => t == Animator.StringToHash("Shot")); }

    [Fact]
    public void FightGroupChasesShootsAndWalksBack()
    {
        Random.InitState(1);
        Game();
        var group = QuestFight(-2f, 2f).GetComponent<FightGroup>();
        EnemyManager a = Enemies(group)[0], b = Enemies(group)[1];
        Find<AudioSource>("FightLoop").loop = true;
        Engine.Step(2);
        Assert.False(Playing("FightStart"));
        Hero.position = new Vector3(0f, 0f, 12f);
        Engine.Step(2);
        Assert.True(a.GetComponent<EnemyChasingActivity>() && b.GetComponent<EnemyIdleActivity>() && Playing("FightStart"));
        Assert.Equal(Hero.position, a.NavAgent.destination);
        Engine.Run(3.1f);
        Assert.True(Playing("FightLoop") && b.GetComponent<EnemyChasingActivity>());
        Engine.Run(0.3f);
        Assert.Equal(1, Shots(a));
        Assert.Equal(3, Get<List<GameObject>>(Linker.ShotsPool, "_pool").Count);
        Assert.Equal(2, Get<List<GameObject>>(Linker.ShotEffectsPool, "_pool").Count);
        Assert.Contains(Engine.Objects, g => g.name == "ShotEffect" && g.activeSelf && Vector3.Distance(g.transform.position, Hero.position + Vector3.up) < 1f);
        Engine.Run(2f);
        foreach (var e in new[] { a, b })
        {
            Assert.True(e.GetComponent<EnemyShootingActivity>());
            Assert.InRange(Vector3.Angle(e.transform.forward, Hero.position - e.transform.position), 0f, 0.1f);
        }
        Assert.Equal(2, Shots(a));
        Assert.Equal(1f - (Shots(a) + Shots(b)) * P.RifleShootingDamage / 100f, Get<CustomSlider>(UiManager.Instance, "_healthSlider").GetComponent<Image>().fillAmount, 3);
        Hero.position = new Vector3(0f, 0f, 8f);
        Engine.Step(2);
        Assert.True(a.GetComponent<EnemyChasingActivity>());
        Hero.position = Vector3.zero;
        Engine.Step(2);
        Assert.True(a.GetComponent<EnemyReturnActivity>() && Playing("FightEnd") && !Playing("FightLoop"));
        Engine.Run(8f);
        foreach (var e in new[] { a, b })
        {
            Assert.True(e.GetComponent<EnemyIdleActivity>());
            Assert.InRange(Vector3.Distance(e.transform.position, e.DescentPoint), 0.9f, 1f);
        }
    }
}
