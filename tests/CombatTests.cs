/*
 * Drives the hero's combat through the game's own input paths on a stepped engine, then checks
 * animators, HUD widgets, player data and spawned objects. Each test starts with Play, which goes
 * from the menu into the Game scene, lays a floor and finds the hero. Helpers build aim targets
 * and idle enemies, and press UI buttons as a down, step, up pair. Private state is read by field
 * name through Get, so renaming a field on a game component breaks these tests. Time moves only
 * through Engine.Step and Engine.Run, so every timing assertion is measured against those calls.
 */
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

/// <summary>The hero's combat on the Game scene, started from the menu: flare gun, missiles, melee, damage and death.</summary>
public class CombatTests : GameTest
{
    /// <summary>
    /// Set by Play; Anim and every test body that touches the hero depend on Play having run first.
    /// </summary>
    private GameObject _hero;
    private Animator Anim => _hero.GetComponent<Animator>();
    /// <summary>
    /// Matches by the same hash Animator.StringToHash gives, against every trigger set so far; the
    /// log keeps growing until a test clears it.
    /// </summary>
    private static bool Triggered(Animator a, string name) => a.TriggerLog.Contains(Animator.StringToHash(name));
    /// <summary>
    /// A running total for the source found by that object name, counted from the start of the test
    /// rather than since the last check.
    /// </summary>
    private static int Played(string sound) => Find<AudioSource>(sound).PlayCount;
    /// <summary>
    /// A full bar reads 1; in these tests health and armor bars read their value over 100, e.g. 10
    /// armor gives 0.1.
    /// </summary>
    private static float Bar(string slider) => Get<CustomSlider>(UiManager.Instance, slider).GetComponent<Image>().fillAmount;
    private static string AmmoText => Get<Text>(Get<TextPanel>(UiManager.Instance, "_ammoCountPanel"), "_textField").text;
    /// <summary>
    /// Reads IsDead by name, so the object must carry a DamageController, as Target and Enemy give
    /// it.
    /// </summary>
    private static bool Dead(Component c) => Get<bool>(c.GetComponent<DamageController>(), "IsDead");
    /// <summary>
    /// Counts live objects by exact name; instantiated prefabs carry Unity's "(Clone)" suffix,
    /// hence names like "Missile(Clone)".
    /// </summary>
    private static int Count(string name) => Engine.Objects.Count(g => g.name == name);
    /// <summary>
    /// Damages the player through its damage controller directly, with no attacker object involved.
    /// </summary>
    private static void Hurt(float damage) => Linker.PlayerDamageCtr.TakeDamage(damage);

    /// <summary>Play from the menu (offer closed), on a floor.</summary>
    private void Play()
    {
        Engine.LoadScene("Menu");
        // Each step gives the preceding load, click or new collider a frame to take effect before
        // the next action relies on it.
        Engine.Step(2);
        EventSystem.Click(Find("PlayButton"));
        EventSystem.Click(Find("CloseButton"));
        Engine.Step();
        // Center y -0.5 with height 1 puts the top face at y 0, spanning -50 to 50 on x and z, so
        // the hero stands at the origin.
        Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
        Engine.Step();
        _hero = Find("Hero");
    }

    /// <summary>
    /// The collider is as large as the given size and centered on the object's position.
    /// </summary>
    private static GameObject Box(string name, Vector3 at, Vector3 size)
    {
        var go = Make(name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>
    /// Down and up are one frame apart, so a control that reacts on press or on hold sees exactly
    /// one held frame.
    /// </summary>
    private static void Press(string button)
    {
        var go = Find(button);
        EventSystem.PointerDown(go);
        Engine.Step();
        EventSystem.PointerUp(go);
    }

    /// <summary>
    /// The target is filled in by the build action, so it is only read after Engine.Build returns.
    /// </summary>
    private static AimTarget Target(Vector3 at)
    {
        AimTarget target = null;
        Engine.Build(() =>
        {
            var go = Box("Target", at, Vector3.one);
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<DamageController>();
            target = Fill(go.AddComponent<AimTarget>());
            // The lock canvas starts hidden, so seeing it active later shows the launcher has
            // begun aiming at this target.
            Get<GameObject>(target, "_canvas").SetActive(false);
        });
        return target;
    }

    /// <summary>An enemy of the current fight group; the group stands beyond its agro distance, so it stays idle.</summary>
    private static EnemyManager Enemy(Vector3 at)
    {
        FightGroup group = null; EnemyManager enemy = null;
        Engine.Build(() =>
        {
            group = Make("FightGroup").AddComponent<FightGroup>();
            // The group stands 100 units behind the origin, well past its agro distance from
            // enemies placed near the hero.
            group.transform.position = new Vector3(0f, 0f, -100f);
            enemy = Make("Enemy").AddComponent<EnemyManager>();
            enemy.transform.position = at;
            enemy.gameObject.AddComponent<DamageController>();
            Fill(enemy.gameObject.AddComponent<SoundPlayer3D>());
        });
        // Runs after the build: the group is enabled, then the enemy is bound to it, then added to
        // it.
        group.Enable(); enemy.Init(group); group.AddEnemy(enemy);
        return enemy;
    }

    [Fact]
    public void FlareGunFiresAtTheCameraRayOncePerDelayAndPutsAway()
    {
        Play();
        var building = Box("Building", new Vector3(0f, 2f, 20f), new Vector3(20f, 6f, 1f)).AddComponent<BuildingDestroy>();
        building.normalBuilding = Make("Normal", building.transform);
        building.destroyedBuilding = Make("Ruins", building.transform, false);
        Box("Facade", new Vector3(0f, 2f, 20f), new Vector3(20f, 6f, 1f));
        // The same button both draws the flare gun here and puts it away at the end of the test.
        Press("RocketLauncherButton");
        var stick = Find<SimpleJoystick>("Joystick");
        stick.OnPointerDown(new PointerEventData(null));
        // A drag 50 px straight right; after 30 frames the hero should face 30° right of the
        // camera's yaw and move with H at 1.
        stick.OnDrag(new PointerEventData(null) { position = new Vector2(50f, 0f) });
        Engine.Step(30);
        var gun = Find("Flaregun");
        Assert.True(_hero.GetComponent<AimActivity>() && gun.activeSelf && Find("ShotButton").activeSelf);
        Assert.True(Anim.GetBool("Aim") && Get<bool>(Linker.OrbitCam, "_aim"));
        Assert.Equal("3636", AmmoText);
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(Camera.main.transform.eulerAngles.y + 30f, _hero.transform.eulerAngles.y)) < 1f);
        Assert.True(Anim.GetFloat("H") == 1f && Anim.GetFloat("Speed") > 0f);
        stick.OnPointerUp(null);

        Press("ShotButton");
        var cam = Camera.main.transform;
        // The camera's center ray meets the facade in front of the building; the missile must
        // point at that hit point within 0.5°.
        Physics.Raycast(cam.position, cam.forward, out RaycastHit hit);
        var missile = Find("Missile(Clone)").transform;
        Assert.Equal(Find("ShotOrigin").transform.position, missile.position);
        Assert.True(Vector3.Angle(hit.point - missile.position, missile.forward) < 0.5f);
        Assert.Equal(Find("Muzzle").transform.position, Find("MuzzleFlash(Clone)").transform.position);
        Assert.True(Triggered(Anim, "Shot") && Triggered(gun.GetComponent<Animator>(), "Shot"));
        // One shot takes exactly one round, both in PlayerPrefs and on the HUD text.
        Assert.Equal(3635, PlayerPrefs.GetInt("AmmoCount"));
        Assert.Equal("3635", AmmoText);

        Engine.Run(2.5f);
        Assert.True(building.destroyedBuilding.activeSelf && !building.normalBuilding.activeSelf);
        // The missile touched the building and its facade in one step, and exploded once.
        Assert.Equal(1, Count("Explosion(Clone)"));
        // About 2.5 s after the first shot a new press is refused and ammo stays put; 0.5 s later
        // one fires, so the delay falls between those times.
        Press("ShotButton");
        Assert.Equal(3635, PlayerData.AmmoCount);
        Engine.Run(0.5f);
        Press("ShotButton");
        Assert.Equal(3634, PlayerData.AmmoCount);

        Press("RocketLauncherButton");
        Assert.True(_hero.GetComponent<NormalActivity>() && !gun.activeSelf && !Find("ShotButton").activeSelf);
    }

    [Fact]
    public void ShotWithoutAmmoOffersAVideoWhoseRewardTheHudShows()
    {
        // Set before Play so the HUD and the launcher both start from zero ammo.
        PlayerData.AmmoCount = 0;
        Play();
        Press("RocketLauncherButton");
        Press("ShotButton");
        var offer = Find("AmmoRewardPanel").transform;
        Assert.True(offer.gameObject.activeSelf);
        Assert.Equal("Out of ammo", offer.Find("Title").GetComponent<Text>().text);
        Assert.Equal(0, Count("Missile(Clone)"));

        // The reward video needs reachable internet and a ready placement that finishes; only then
        // does the panel close and the HUD show the reward.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Advertisement.MakeReadyForTest("rewardedVideo", ShowResult.Finished);
        EventSystem.Click(offer.Find("WatchButton").gameObject);
        Assert.False(offer.gameObject.activeSelf);
        Assert.Equal("10", AmmoText);
    }

    [Fact]
    public void LockedMissileSteersIntoItsTargetWhoseExplosionKillsIt()
    {
        Play();
        Press("RocketLauncherButton");
        Engine.Step(30);
        var cam = Camera.main.transform;
        // Three degrees right of the camera's forward, 20 units out, so the target sits in view
        // near the screen center.
        var at = cam.position + Quaternion.AngleAxis(3f, Vector3.up) * cam.forward * 20f;
        // A target destroyed while it is being locked is never locked, nor does its countdown lock the next.
        Object.Destroy(Target(at).gameObject, 1f);
        Engine.Run(1f);
        var target = Target(at);
        var launcher = Find<RocketLauncher>("Flaregun");
        // Locking takes about 3 s: at 2.9 s the canvas shows but nothing is locked yet, and by 3.1
        // s the launcher holds this target.
        Engine.Run(2.9f);
        Assert.True(Get<GameObject>(target, "_canvas").activeSelf);
        Assert.Null(Get<AimTarget>(launcher, "_lockedTarget"));
        Engine.Run(0.2f);
        Assert.True(Get<Animator>(target, "_aimAnimator").GetBool("Locked"));
        Assert.Same(target, Get<AimTarget>(launcher, "_lockedTarget"));

        Press("ShotButton");
        // Within a second the steered missile reaches the target; both are gone, the explosion
        // sits within 1 unit of it and each sound played once.
        Engine.Run(1f);
        Assert.True(Dead(target));
        Assert.Equal(0, Count("Missile(Clone)"));
        var explosion = Find("Explosion(Clone)");
        Assert.Equal(GameHost.Params.ExplosionRadius, explosion.GetComponent<SphereCollider>().radius);
        Assert.True(Vector3.Distance(explosion.transform.position, target.transform.position) < 1f);
        Assert.Equal(1, Played("MissileLaunch"));
        Assert.Equal(1, Played("MissileExplosion"));
    }

    [Fact]
    public void TargetOutOfViewIsReleasedAndAStrayMissileLastsItsLifetime()
    {
        Play();
        Press("RocketLauncherButton");
        Engine.Step(30);
        var cam = Camera.main.transform;
        var target = Target(cam.position + cam.forward * 20f);
        var launcher = Find<RocketLauncher>("Flaregun");
        // 3.1 s is past the lock time, so the target is held before being moved.
        Engine.Run(3.1f);
        Assert.Same(target, Get<AimTarget>(launcher, "_lockedTarget"));

        // Lifting it 30 units takes it out of view; a single frame is enough for the launcher to
        // drop the lock and hide the canvas.
        target.transform.position += Vector3.up * 30f;
        Engine.Step();
        Assert.Null(Get<AimTarget>(launcher, "_lockedTarget"));
        Assert.False(Get<GameObject>(target, "_canvas").activeSelf);

        Press("ShotButton");
        // With nothing to hit, the missile lives between 9.9 and 10.1 s after the press, and the
        // target survives.
        Engine.Run(9.9f);
        Assert.Equal(1, Count("Missile(Clone)"));
        Engine.Run(0.2f);
        Assert.Equal(0, Count("Missile(Clone)"));
        Assert.False(Dead(target));
    }

    [Fact]
    public void HitChargesAnEnemyInRangeAndKillsIt()
    {
        Play();
        // About 6.7 units from the hero at the origin, inside hit range, so the press starts a
        // charge.
        var enemy = Enemy(new Vector3(3f, 0f, 6f));
        Press("HitButton");
        var trail = _hero.GetComponent<ActivityManager>().TrailRend;
        Assert.True(Anim.GetBool("Hit") && trail.enabled);
        // The hero is at the origin, so looking along the enemy's position gives the yaw it must
        // turn to.
        Assert.Equal(Quaternion.LookRotation(enemy.transform.position).eulerAngles.y, _hero.transform.eulerAngles.y, 1);
        // Damage during the charge leaves health full; the same 50 after the charge drops the bar
        // to 0.5.
        Hurt(50f);
        Assert.Equal(1f, Bar("_healthSlider"));

        Engine.Run(1f);
        Assert.True(Dead(enemy));
        // The charge stops PlayerHitDistance from the enemy, to within 0.1 unit.
        Assert.Equal(GameHost.Params.PlayerHitDistance, Vector3.Distance(_hero.transform.position, enemy.transform.position), 1);
        Assert.False(Anim.GetBool("Hit") || trail.enabled);
        // Exactly one of the three punch sounds plays for the hit.
        Assert.Equal(1, Played("Punch1") + Played("Punch2") + Played("Punch3"));
        Hurt(50f);
        Assert.Equal(0.5f, Bar("_healthSlider"));
    }

    [Fact]
    public void HitWithNoEnemyInRangeSwingsAndANearEnemyStillTakesAQuarterSecond()
    {
        Play();
        Press("HitButton");
        Assert.True(Triggered(Anim, "SimpleHit"));
        // Cleared so the next check sees only the trigger from the next press.
        Anim.TriggerLog.Clear();
        // Fifteen units away is out of range, so the press is again a plain swing with no charge.
        var far = Enemy(new Vector3(0f, 0f, 15f));
        Press("HitButton");
        Assert.True(Triggered(Anim, "SimpleHit") && !Anim.GetBool("Hit"));

        // At 1.2 units the hit lands after about a quarter second: not yet at 0.2 s, done by 0.3
        // s, and the far enemy is untouched.
        var near = Enemy(new Vector3(0f, 0f, 1.2f));
        Press("HitButton");
        Engine.Run(0.2f);
        Assert.False(Dead(near));
        Engine.Run(0.1f);
        Assert.True(Dead(near) && !Dead(far));

        // A target destroyed during the charge ends it.
        var gone = Enemy(new Vector3(0f, 0f, 6f));
        Press("HitButton");
        Object.Destroy(gone.gameObject);
        Engine.Run(0.5f);
        Assert.False(Anim.GetBool("Hit") || _hero.GetComponent<ActivityManager>().TrailRend.enabled);
    }

    [Fact]
    public void DamageTakesTheArmorFirstThenHealth()
    {
        PlayerData.CurrentArmor = 10f;
        PlayerData.ShowArmorBonus = true;
        Play();
        Assert.Equal(1f, Bar("_healthSlider"));
        // Ten armor shows as 0.1 on the armor bar.
        Assert.Equal(0.1f, Bar("_armorSlider"));
        // Armor takes the whole hit: 30 against 10 armor empties it and clears the bonus flag, yet
        // health stays full, so the other 20 never reach health.
        Hurt(30f);
        Assert.Equal(0f, PlayerData.CurrentArmor);
        Assert.False(PlayerData.ShowArmorBonus);
        Assert.Equal(1f, Bar("_healthSlider"));
        // With no armor left, 30 damage takes health from 1 to 0.7.
        Hurt(30f);
        Assert.Equal(0.7f, Bar("_healthSlider"), 3);
    }

    [Fact]
    public void DeathTurnsTheHeroToARagdollAndTheEndPanelRevives()
    {
        Play();
        Hurt(100f);
        // A hit after death must not die again: the death sound and the "Player die" event each
        // occur once.
        Hurt(10f);
        Engine.Step();
        Assert.Empty(_hero.GetComponents<ActivityBase>());
        Assert.False(Anim.enabled || _hero.GetComponent<Collider>().enabled);
        var hips = Find("Hips");
        // The ragdoll's hips now carry an enabled collider and a non-kinematic body, while the
        // hero's animator and own collider are off.
        Assert.True(hips.GetComponent<Collider>().enabled && !hips.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(1, Played("EntityDie"));
        Assert.Equal(1, Events().Count(e => e == "Player die"));

        var end = Find<EndPanel>("EndPanel");
        // The end panel appears between 2.9 and 3 s after death.
        Engine.Run(2.9f);
        Assert.False(end.gameObject.activeSelf);
        Engine.Run(0.1f);
        Assert.True(end.gameObject.activeSelf);
        Assert.Equal("Wasted", Get<Text>(end, "_titleTextField").text);
        Assert.Equal("You were killed.", Get<Text>(end, "_mainTextField").text);
        var buttons = Get<EndPanelButtonHolder>(end, "_buttonHolder");
        var revive = Get<GameObject>(buttons, "_reviveBtn");
        Assert.True(revive.activeSelf && Get<GameObject>(buttons, "_menuBtn").activeSelf && !Get<GameObject>(buttons, "_restartBtn").activeSelf);

        EventSystem.Click(revive);
        Engine.Step();
        // Play loaded Game once, so a second load shows that reviving restarts the scene with the
        // hero back in its normal activity.
        Assert.Equal(2, Engine.Log.Count(l => l == "Scene loaded: Game"));
        Assert.True(Find("Hero").GetComponent<NormalActivity>());
    }

    [Fact]
    public void WaterKillsTheHeroWhateverItsArmor()
    {
        // Full armor, which the test name says water ignores.
        PlayerData.CurrentArmor = 100f;
        Play();
        var water = Make("Water");
        water.tag = GameHost.Params.WaterTag;
        water.layer = LayerMask.NameToLayer("Water");
        var coll = water.AddComponent<BoxCollider>();
        coll.isTrigger = true;
        // Spans 4 × 0.4 × 4 around its position; at z 4 it covers z 2 to 6 and leaves the hero at
        // the origin untouched.
        coll.size = new Vector3(4f, 0.4f, 4f);
        // Within the player detector's reach, but not touching the hero.
        water.transform.position = new Vector3(0f, 0f, 4f);
        Engine.Step(2);
        Assert.True(Anim.enabled);
        // Moved onto the hero, it kills within one frame, raising "Player die from water" and then
        // "Player die" as the last two events.
        water.transform.position = Vector3.zero;
        Engine.Step();
        Assert.False(Anim.enabled);
        Assert.Equal(new[] { "Player die from water", "Player die" }, Events().Skip(Events().Length - 2));
    }
}
