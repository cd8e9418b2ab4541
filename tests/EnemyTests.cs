/*
 * Drives enemy behaviour in the Game scene. It covers a spawn point whose descent ship drops waves
 * into a fight group, and quest fights whose soldiers chase, shoot, walk back and target NPCs. It
 * also covers kill rewards, the older Enemy component, and two test scenes with their own players.
 * Game() seeds Random with 1, loads the scene and adds the sound manager and a ground box whose
 * top lies at y 0. Setup mostly builds objects inactive, writes private fields through SceneKit
 * Set, and only then activates them. Assertions then read lists, pools, animator trigger logs and
 * audio sources.
 */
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
    static Vector3 Z(float z, float x = 0f, float y = 0f) => new Vector3(x, y, z);
    /// <summary>
    /// The group's private list of living enemies, which shrinks as they die.
    /// </summary>
    static List<EnemyManager> Enemies(FightGroup g) => Get<List<EnemyManager>>(g, "_enemyList");
    static List<GameObject> Pool(SimplePool pool) => Get<List<GameObject>>(pool, "_pool");
    static bool Playing(string sound) => Find<AudioSource>(sound).isPlaying;
    /// <summary>
    /// Counts the Shot triggers recorded by the animator, matching by hash.
    /// </summary>
    static int Shots(Component e) => e.GetComponent<Animator>().TriggerLog.Count(t => t == Animator.StringToHash("Shot"));
    /// <summary>
    /// Unity's object-to-bool conversion makes this true only when at least one EnemyManager is
    /// left in the scene.
    /// </summary>
    static bool AnyEnemy => Object.FindObjectOfType<EnemyManager>();
    static bool Is<T>(Component c) where T : Component => c.GetComponent<T>();

    static GameObject At(string name, Vector3 at, Transform parent = null)
    {
        var go = Make(name, parent);
        go.transform.position = at;
        return go;
    }

    static GameObject Box(string name, Vector3 at, float size, bool trigger = false, Transform parent = null)
    {
        var box = At(name, at, parent).AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return box.gameObject;
    }

    void Game()
    {
        Random.InitState(1);
        Engine.LoadScene("Game");
        Engine.Build(() =>
        {
            MenuScene.SoundManager();
            // The 400-unit box is centred 200 below the origin, so its top face is the ground
            // plane at y 0.
            Box("Ground", Vector3.down * 200f, 400f);
        });
    }

    void Enter(bool enter)
    {
        // z 15 lies inside the raid detector, which spans z 10..70, while z 0 lies outside it; the
        // quest tests move the hero directly.
        Hero.position = Z(enter ? 15f : 0f);
        // Two steps give the trigger time to register the move before the next assertion.
        Engine.Step(2);
    }

    [Fact]
    public void RaidDropsWavesIntoTheGroupThenEnds()
    {
        // The chained assignment sets the activation chance, ship move time and wave delay all to
        // 1.
        P.SpawnPointActivationChance = P.DescentShipMoveTime = P.WavesDelaySec = 1f;
        P.MinWavesCount = P.MaxWavesCount = 2;
        P.SpawnPointCooldownSec = 2f;
        Game();
        var go = At("SpawnPoint", Z(40f));
        // The spawn point and the ship stay inactive until their private fields are filled in.
        go.SetActive(false);
        var group = go.AddComponent<FightGroup>();
        group.enabled = false;
        var ship = At("Ship", Z(40f, 0f, 50f)).AddComponent<DescentShip>();
        ship.gameObject.SetActive(false);
        // Turned to the right, so the soldiers drift along +x as they fall.
        ship.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        // The ship moves from where it stands (y 50) down to y 20; with a move time of 1 it is
        // expected to be there after 1.06 s.
        Set(ship, "_highPosition", ship.transform.position);
        Set(ship, "_lowPosition", Z(40f, 0f, 20f));
        // Two drop points at x -2 and 2, just below the ship, as its children.
        Set(ship, "_spawnPoints", new[] { -2f, 2f }.Select(x => At("Drop", Z(40f, x, 49f), ship.transform).transform).ToArray());
        var point = go.AddComponent<EnemySpawnPoint>();
        // The detector trigger is 60 units wide and centred on the spawn point.
        Set(point, "_detector", Box("Detector", Z(40f), 60f, true).AddComponent<SpawnPointDetector>());
        Set(point, "_ship", ship);
        go.SetActive(true);
        Enter(true);
        Engine.Run(1.06f);
        Assert.True(ship.transform.position.y == 20f && Linker.CurrentFightGroup == group);
        Engine.Run(3.5f);
        // Two waves of two drop points give four enemies, and the ship is gone once they have
        // landed.
        Assert.True(Enemies(group).Count == 4 && !ship.isActiveAndEnabled);
        // Landed soldiers rest on the ground more than 3 units from the spawn centre, with the
        // ragdoll rig held by a drag of 1000.
        Assert.All(Enemies(group), e => Assert.True(Is<EnemyIdleActivity>(e) && e.NavAgent.enabled && e.Ragdoll.MainRig.drag == 1000f
            && e.DescentPoint.y < 0.05f && Vector3.Distance(e.DescentPoint, Z(40f)) > 3f));
        // Each wave drops one soldier at x -2 and one at x 2; each drifts the way it faces.
        Assert.All(Enemies(group).Select((e, i) => (e, i)), p => Assert.True(
            Vector3.Angle(Vector3.ProjectOnPlane(p.e.DescentPoint - Z(40f, p.i % 2 * 4f - 2f), Vector3.up), p.e.transform.forward) < 5f));
        Enter(false);
        Enter(true);
        // Leaving and re-entering clears the ship and every enemy straight away.
        Assert.False(ship.isActiveAndEnabled || AnyEnemy);
        Engine.Run(0.5f);
        Enter(false);
        Enter(true);
        Engine.Run(1.5f);
        Assert.True(AnyEnemy);
        // Starting a quest is expected to end the raid: ship, group and enemies are all gone 3 s
        // later.
        QuestManager.Instance.OnQuestStart();
        Engine.Run(3f);
        Assert.False(ship.isActiveAndEnabled || group.enabled || AnyEnemy);
        // Without a quest manager the point still answers the player.
        Object.Destroy(QuestManager.Instance.gameObject);
        Enter(false);
        Enter(true);
        // With the quest manager destroyed, the ship descends to y 20 again.
        Engine.Run(1.06f);
        Assert.Equal(20f, ship.transform.position.y);
    }

    // Its group starts enabled, as a quest holds it.
    FightGroup QuestFight(params float[] xs)
    {
        // The object stays inactive while the fight and its enemies are set up, so they are in
        // place when it wakes.
        var go = At("QuestFight", Z(30f));
        go.SetActive(false);
        var fight = go.AddComponent<QuestFightController>();
        Set(fight, "_fightGroup", go.AddComponent<FightGroup>());
        // Enemies are instantiated at z 30 under the fight object at the given x offsets.
        Set(fight, "_enemyArray", xs.Select(x => Object.Instantiate(P.EnemyPrefab, Z(30f, x), Quaternion.identity, go.transform).GetComponent<EnemyManager>()).ToArray());
        go.SetActive(true);
        return go.GetComponent<FightGroup>();
    }

    [Fact]
    public void QuestFightGroupChasesShootsAndWalksBack()
    {
        Game();
        var group = QuestFight(-2f, 2f);
        EnemyManager a = Enemies(group)[0], b = Enemies(group)[1];
        // Once active, the enemies are unparented, their agents are enabled and their descent
        // point is where they were spawned.
        Assert.True(Linker.CurrentFightGroup == group && !a.transform.parent && a.NavAgent.enabled && a.DescentPoint == a.transform.position);
        Hero.position = Z(12f);
        Engine.Step(2);
        Assert.True(Is<EnemyChasingActivity>(a) && Is<EnemyIdleActivity>(b) && Playing("FightStart"));
        Engine.Run(3.4f);
        // By 3.4 s, enemy a has fired once, leaving the shot pool at 5 and the effect pool at 4.
        Assert.True(Playing("FightLoop") && Shots(a) == 1 && Pool(Linker.ShotsPool).Count == 5 && Pool(Linker.ShotEffectsPool).Count == 4);
        // The shot ended on the hero's body, not at the edge of its wide detector.
        Assert.True(Vector3.Distance(Hero.position, Engine.Objects.Single(g => g.name == "RifleShotEffect" && g.activeSelf).transform.position) < 2f);
        Engine.Run(2f);
        Assert.True(Is<EnemyShootingActivity>(b) && Shots(a) == 2);
        // Each shot costs the hero 1 hit point, taken from 100.
        Assert.Equal(100f - Shots(a) - Shots(b), Get<float>(Hero.GetComponent<CharDamageController>(), "_hp"));
        Hero.position = Z(8f);
        Engine.Step(2);
        Assert.True(Is<EnemyChasingActivity>(a));
        Hero.position = Vector3.zero;
        Engine.Step(2);
        // When the hero moves back to the origin, the enemies return, FightEnd plays and the loop
        // music stops.
        Assert.True(Is<EnemyReturnActivity>(a) && Playing("FightEnd") && !Playing("FightLoop"));
        // From here the walk ends a rounding error short of the stopping point.
        a.transform.position = new Vector3(-0.52f, 0f, 23.36f);
        Engine.Run(8f);
        // 1.001 allows the stopping distance of 1 plus rounding.
        Assert.All(new[] { a, b }, e => Assert.True(Is<EnemyIdleActivity>(e) && Vector3.Distance(e.transform.position, e.DescentPoint) <= 1.001f));
        // A second Npc is placed farther away, so the nearer npc must be the one chosen.
        var far = Box("FarNpc", Z(29f, -8f), 1f);
        far.tag = "Npc";
        var npc = Box("Npc", Z(30f, -6f), 1f);
        var hips = Box("Hips", Z(30f, -6f, 1f), 0.5f, false, npc.transform).AddComponent<Rigidbody>();
        Add(npc, typeof(Rigidbody), typeof(Animator), typeof(RagdollController), typeof(NpcDamageController)).tag = "Npc";
        Engine.Run(2.1f);
        // The hit NPC turns into a ragdoll, with its animator off and its hips thrown along -x
        // faster than 10 units per second.
        Assert.True(a.TargetNpc == npc.transform && Is<EnemyShootingNpcActivity>(a) && !npc.GetComponent<Animator>().enabled && hips.velocity.x < -10f);
        // Removing the far Npc leaves no target once the hit one has been destroyed.
        Object.Destroy(far);
        Engine.Run(P.NpcDestroyAfterDeathTime);
        Assert.True(!npc && Is<EnemyIdleActivity>(a));
        // A district placed at the same spot supplies citizens, and one of them becomes the next
        // target after the update delay.
        Engine.Build(() => CityTests.District<DistrictController>(null, 1f, 0.5f).transform.position = Z(30f, -6f));
        Engine.Run(P.EnemyTargetUpdateDelay);
        Assert.True(a.TargetNpc && a.TargetNpc.GetComponent<CitizenEntity>());
        // Deactivating the group is expected to destroy its enemies and clear
        // Linker.CurrentFightGroup.
        group.gameObject.SetActive(false);
        Engine.Step(1);
        Assert.False(group.enabled || Linker.CurrentFightGroup || a || b);
    }

    [Fact]
    public void KilledEnemiesRewardThePlayer()
    {
        // 245 experience plus two kills are expected to reach level 2.
        PlayerData.Exp = 245f;
        Game();
        var group = QuestFight(-2f, 2f);
        var enemies = Enemies(group).ToArray();
        var events = new List<string>();
        // Recording every event name checks that exactly two EnemyDead events are raised.
        EventsManager.EventOccured += events.Add;
        Hero.position = Z(25f);
        Engine.Run(2.5f);
        // Standing 5 units from the soldiers, the hit button is expected to kill one of the two.
        UnityEngine.EventSystems.EventSystem.PointerDown(Find("HitButton"));
        Engine.Run(1f);
        var last = Assert.Single(Enemies(group));
        // The web, shot along the camera's ray, pulls the last one.
        Hero.position = last.transform.position - new Vector3(0.8f, 0f, 10f);
        Engine.Step();
        UnityEngine.EventSystems.EventSystem.PointerDown(Find("WebButton"));
        Engine.Step(2);
        EventsManager.EventOccured -= events.Add;
        Assert.Equal(new[] { "EnemyDead", "EnemyDead" }, events);
        Assert.True(Enemies(group).Count == 0 && Playing("FightEnd") && !Playing("FightLoop"));
        // The emptied group starts no music when the hero comes back.
        Hero.position = Vector3.zero;
        Engine.Step(2);
        Hero.position = Z(25f);
        Engine.Run(5f);
        Assert.False(Playing("FightLoop"));
        // Each dead enemy has lost its activity, and its AudioSource ends holding the EnemyDead
        // clip.
        Assert.All(enemies, e => Assert.True(!Is<EnemyActivityBase>(e) && e.GetComponent<AudioSource>().clip.name == "EnemyDead"));
        Assert.True(PlayerData.Status == 2 && Get<Text>(UiManager.Instance, "_levelTextField").text == "2");
    }

    [Fact]
    public void OlderEnemyChasesAndDiesOnce()
    {
        Game();
        var go = At("OldEnemy", Z(8f));
        // Death is expected to reset layer 8 back to 0.
        go.layer = 8;
        go.SetActive(false);
        Add(go, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator));
        // The stopping distance of 1.5 is the gap the chase is expected to end at.
        go.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
        var enemy = go.AddComponent<Enemy>();
        enemy.StartingHealth = 100f;
        enemy.Healthbar = MakeUi("Healthbar", go.transform).AddComponent<Slider>();
        go.SetActive(true);
        var bar = enemy.Healthbar.gameObject;
        var anim = enemy.GetComponent<Animator>();
        Engine.Step(1);
        Assert.False(bar.activeSelf);
        // OnFight(false) after OnFight(true) is expected to leave the enemy free to chase the
        // hero.
        enemy.OnFight(true);
        enemy.OnFight(false);
        Engine.Run(2f);
        Assert.Equal(1.5f, Vector3.Distance(enemy.transform.position, Hero.position), 2);
        Assert.True(enemy.GetComponent<Collider>().enabled);
        enemy.TakeDamage(30f);
        // 30 damage out of 100 health shows the bar at 0.7.
        Assert.True(bar.activeSelf && enemy.Healthbar.value == 0.7f);
        enemy.OnFight(true);
        // OnFight(true) is expected to hide the bar, disable the collider and hand movement to
        // root motion.
        Assert.True(anim.applyRootMotion && !bar.activeSelf && !enemy.GetComponent<Collider>().enabled);
        enemy.TakeDamage(70f);
        // The second 70 falls after death and is expected to change nothing; only one Money clone
        // exists.
        enemy.TakeDamage(70f);
        // On death the animator and agent turn off, the body becomes non-kinematic and the layer
        // goes back to 0.
        Assert.False(anim.enabled || enemy.GetComponent<NavMeshAgent>().enabled || enemy.GetComponent<Rigidbody>().isKinematic || go.layer != 0);
        int cash = PlayerData.Money;
        // Walking onto the coin is expected to add between 50 and 99 money.
        Hero.position = Assert.Single(Engine.Objects, g => g.name == "Money(Clone)").transform.position;
        Engine.Step(2);
        Assert.InRange(PlayerData.Money - cash, 50, 99);
        Engine.Run(5.1f);
        Assert.False(enemy);
    }

    static void Press(KeyCode key, int frames = 1)
    {
        // The key stays held for the given number of steps before it is released.
        Input.PressKey(key);
        Engine.Step(frames);
        Input.ReleaseKey(key);
    }

    static void AssertDead(Component enemy)
    {
        Assert.True(enemy.GetComponent<NavMeshAgent>().isStopped && enemy.GetComponent<MeshRenderer>().material.name == "deadMaterial");
        // 1.02 s covers the 1 s _destroyDelay set on both fight controllers.
        Engine.Run(1.02f);
        Assert.False(enemy);
    }

    [Fact]
    public void TestScenesSpawnChasersThePlayerKills()
    {
        Box("Ground", Vector3.down * 200f, 400f);
        var p1 = Make("Player").AddComponent<TestPlayer>();
        // The attack trigger is 10 units wide, tagged PlayerAttack and inactive until the player
        // attacks.
        var hit = Box("Hit", Vector3.zero, 10f, true, p1.transform);
        hit.tag = "PlayerAttack";
        hit.SetActive(false);
        foreach (var (n, v) in new[] { ("_hitObject", (object)hit), ("_hitDelay", 0.5f), ("_rotationSpeed", 90f) }) Set(p1, n, v);
        var p2 = At("Player2", Z(-6f)).AddComponent<TrailRenderer>().gameObject.AddComponent<Test2Player>();
        // Both test scenes get the same setup, each with its own player, controller and enemy
        // type.
        foreach (var (player, fight, enemy) in new[] { (p1.transform, typeof(TestFightController), typeof(TestEnemy)), (p2.transform, typeof(Test2FightController), typeof(Test2Enemy)) })
        {
            var f = Make("Fight").AddComponent(fight);
            var prefab = Engine.Prefab("TestEnemy", g =>
            {
                Add(g, typeof(Rigidbody), typeof(BoxCollider), typeof(NavMeshAgent), enemy);
                g.AddComponent<MeshRenderer>().materials = new Material[1];
            });
            // Each enemy spawns within 3 units of its player and is destroyed 1 s after death.
            foreach (var (n, v) in new (string, object)[] { ("_player", player), ("_testEnemyPref", prefab), ("_enemySpawnRadius", 3f), ("_destroyDelay", 1f) }) Set(f, n, v);
            Fill(f);
        }
        Set(Test2FightController.Instance, "_attackRadius", 10f);
        // One Space press is expected to spawn one enemy in each scene.
        Press(KeyCode.Space);
        var e1 = Object.FindObjectOfType<TestEnemy>();
        var e2 = Object.FindObjectOfType<Test2Enemy>();
        var listed = Get<List<Test2Enemy>>(Test2FightController.Instance, "_enemyList");
        // The first enemy is expected at height 1 within 3 units of (0, 1, 0), and the second is
        // listed by its controller.
        Assert.True(e1.transform.position.y == 1f && Vector3.Distance(e1.transform.position, Vector3.up) <= 3f && listed.Single() == e2);
        Press(KeyCode.Mouse0);
        // The dash is waited out for at most 50 steps, ending when the trail turns off.
        for (int i = 0; i < 50 && p2.GetComponent<TrailRenderer>().enabled; i++) Engine.Step(1);
        Assert.True(Vector3.Distance(p2.transform.position, e2.transform.position) < 1.5f && listed.Count == 0);
        AssertDead(e2);
        Press(KeyCode.E, 50);
        // Holding E for 50 steps is expected to turn the player to a yaw of 90.
        Assert.Equal(90f, p1.transform.eulerAngles.y, 3);
        Assert.Equal(p1.transform.position, e1.GetComponent<NavMeshAgent>().destination);
        // H held for two steps is expected to swing the attack and kill the first enemy.
        Press(KeyCode.H, 2);
        AssertDead(e1);
    }
}
