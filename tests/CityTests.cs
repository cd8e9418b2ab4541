/*
 * Builds small Game scenes on a flat ground box: a citizen district inside a district detector, a
 * traffic district, a ship, and pickups. It checks district visibility, citizens and cars moving
 * along their waypoints, explosions, the web pull and picking things up. The player is moved by
 * teleporting Linker.PlayerTransform and stepping two frames, and a blast is a short-lived trigger
 * tagged Boom. Build callbacks run inside Engine.Build after the scene loads, and the helpers hand
 * back components so tests can run time forward and read state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;
using static SceneKit;

public class CityTests : GameTest
{
    // The Game scene on a ground, with what a test builds.
    static void Game(System.Action build)
    {
        Engine.LoadScene("Game");
        Engine.Build(() =>
        {
            // The box is 1 high and centred at y -0.5, so its top is the plane y 0 that the scene
            // stands on.
            At(Make("Ground"), 0f, -0.5f, 0f).AddComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
            build();
        });
    }

    static GameObject At(GameObject go, float x, float y, float z) { go.transform.position = new Vector3(x, y, z); return go; }

    static void Walk(float x, float z = 0f) { Linker.PlayerTransform.position = new Vector3(x, 0f, z); Engine.Step(2); }

    static T Trigger<T>(GameObject go, string tag = "Untagged") where T : Collider { go.tag = tag; var c = go.AddComponent<T>(); c.isTrigger = true; return c; }

    static bool Gone(string name) { return !Engine.Objects.Any(g => g.name == name); }

    static T[] All<T>() { return Engine.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray(); }

    /// <summary>
    /// The trigger sits one unit above the given point and is destroyed 0.01 seconds later, so its
    /// contact is brief.
    /// </summary>
    static void Boom(Vector3 at) { Engine.Build(() => Object.Destroy(Trigger<SphereCollider>(At(Make("Boom"), at.x, at.y + 1f, at.z), "Boom").gameObject, 0.01f)); }

    // A district of size 1 at (50, 0, 0), waypoints on a square, clockwise from the back left.
    internal static T District<T>(Transform parent, float half, float trigger) where T : DistrictController
    {
        var d = At(Make("District", parent), 50f, 0f, 0f).AddComponent<T>();
        Set(d, "_relativeSize", 1);
        for (int i = 0; i < 4; i++)
        {
            var wp = Make("Waypoint", d.transform);
            // i % 3 == 0 holds for 0 and 3, so with half 4 the corners in local x, z are (-4,-4),
            // (-4,4), (4,4), (4,-4).
            wp.transform.localPosition = new Vector3(i < 2 ? -half : half, 0f, i % 3 == 0 ? -half : half);
            Trigger<BoxCollider>(wp).size = new Vector3(trigger, 2f, trigger);
            wp.AddComponent<DistrictWaypoint>();
        }
        return d;
    }

    // A district detector of 40 x 40 round a citizen district of 8 x 8.
    static DistrictController City()
    {
        DistrictController d = null;
        Game(() =>
        {
            var detector = At(Make("DistrictDetector"), 50f, 0f, 0f);
            // The detector spans x 30 to 70, so Walk(0) is outside it and Walk(45) is inside.
            Trigger<BoxCollider>(detector).size = new Vector3(40f, 10f, 40f);
            d = District<DistrictController>(detector.AddComponent<DistrictDetector>().transform, 4f, 2f);
        });
        return d;
    }

    [Fact]
    public void DistrictsShowNearThePlayerOutsideQuestsAndReplaceABlownUpCitizen()
    {
        var d = City();
        Walk(0f);
        Assert.False(d.gameObject.activeSelf);
        Walk(45f);
        Assert.True(d.gameObject.activeSelf);
        var people = All<CitizenEntity>();
        Assert.Equal(new[] { 1, 2, 3, 0 }, people.Select(c => c.Destination.Index));

        QuestManager.Instance.OnQuestStart();
        Engine.Step(1);
        // A running quest hides both the district and its citizens, and ending it brings them
        // back.
        Assert.False(d.gameObject.activeSelf || people[1].gameObject.activeSelf);
        QuestManager.Instance.OnQuestEnded(false);
        Engine.Step(1);
        Assert.True(d.gameObject.activeSelf && people[1].gameObject.activeSelf);

        var dead = people[0];
        var at = dead.transform.position;
        Boom(at);
        Engine.Step(2);
        // The blast ragdolls the citizen: animator and collider go off and the hips fly up at 20
        // to 25. Status reads -5, a panic trigger of radius 10 appears, and a money heap lands at
        // the spot.
        Assert.False(dead.GetComponent<Animator>().enabled || dead.GetComponent<Collider>().enabled);
        Assert.InRange(dead.transform.Find("Hips").GetComponent<Rigidbody>().velocity.y, 20f, 25f);
        Assert.Equal(-5, PlayerData.Status);
        Assert.Equal(10f, Find<SphereCollider>("Panic").radius);
        Assert.Equal(at, Find("MoneyHeap(Clone)").transform.position);
        Engine.Run(14.5f);
        // After 14.5 seconds the body, the panic zone and the heap are gone, and five
        // NavMeshAgents are enabled.
        Assert.False(dead);
        Assert.True(Gone("Panic") && Gone("MoneyHeap(Clone)"));
        Assert.Equal(5, All<NavMeshAgent>().Count(a => a.enabled));
        Walk(0f);
        Assert.False(d.gameObject.activeSelf);
    }

    [Fact]
    public void CitizensWalkTheirLoopAndRunScreamingFromOneBlownUp()
    {
        GameHost.Params.CitizenPanicTime = 1f;
        City();
        Walk(45f);
        var people = All<CitizenEntity>();
        var walker = people[0].GetComponent<NavMeshAgent>();
        Assert.True(walker.speed == 2f && walker.GetComponent<Animator>().IsTriggerSet("Walk"));
        // At speed 2, four seconds are enough for the first citizen to pass its first waypoint on
        // an 8-unit side, so it now heads for index 2.
        Engine.Run(4f);
        Assert.Equal(2, people[0].Destination.Index);

        Boom(people[1].transform.position);
        Engine.Step(2);
        var scream = walker.GetComponent<AudioSource>();
        // Panic from a nearby blast raises the speed to 6, with the Run trigger and the scream
        // clip. With panic set to 1 second, 1.5 seconds bring the speed back to 2.
        Assert.Equal(6f, walker.speed);
        Assert.True(walker.GetComponent<Animator>().IsTriggerSet("Run") && scream.isPlaying && scream.clip.name == "PanicScream");
        Engine.Run(1.5f);
        Assert.Equal(2f, walker.speed);
    }

    // A 20 x 20 traffic district; cars (resting at y 1) with body and paint, wheels, a front.
    static void Traffic()
    {
        Game(() => District<TrafficDistrict>(null, 10f, 4f));
        Palette.ClearRandomColorsList();
    }

    [Fact]
    public void TrafficCarsArePaintedDriveTheirLoopAndStopForThePlayer()
    {
        Traffic();
        Engine.Step(2);
        var cars = All<TrafficEntity>();
        var paint = Mayor.Instance.TrafficPrefabs[0].GetComponentInChildren<MeshRenderer>().materials;
        var mats = cars.Select(c => c.GetComponentInChildren<MeshRenderer>().materials).ToArray();
        // Each car keeps the prefab's first material but gets its own copy of the second, named
        // Paint. All four copies differ in color or reflect color.
        Assert.All(mats, m => Assert.True(m[0] == paint[0] && m[1] != paint[1] && m[1].name == "Paint"));
        Assert.Equal(4, mats.Select(m => m[1].color.ToString() + m[1].GetColor("_ReflectColor")).Distinct().Count());
        Assert.All(cars, c => Assert.True(Vector3.Angle(c.transform.forward, c.Destination.Position - c.transform.position) < 5f));

        Engine.Run(2.5f);
        Assert.Equal(new[] { 2, 3, 0, 1 }, cars.Select(c => c.Destination.Index));
        var car = cars[0].transform;
        // With the player 4 units ahead, the car moves less than 0.01 in a second. Once the player
        // leaves, it moves over 3 units and still has exactly one WaypointTracker, so resuming
        // added none.
        Linker.PlayerTransform.position = car.position + car.forward * 4f;
        Engine.Step(2);
        var stopped = car.position;
        Engine.Run(1f);
        Assert.True(Vector3.Distance(stopped, car.position) < 0.01f);
        Walk(0f);
        Engine.Run(1f);
        Assert.True(Vector3.Distance(stopped, car.position) > 3f && car.GetComponents<WaypointTracker>().Length == 1);
        Engine.Run(6f);
        Assert.Equal(4, All<TrafficEntity>().Length);
    }

    [Fact]
    public void ExplodedCarBurnsAndPulledCarIsThrown()
    {
        Traffic();
        Linker.CameraTransform.GetComponent<ThirdPersonOrbitCam>().camOffset = new Vector3(1f, 0.7f, -3f);
        Engine.Run(1f);
        var cars = All<TrafficEntity>().Select(c => c.gameObject).ToArray();
        var wreck = cars[0];
        Boom(wreck.transform.position);
        // The second car is placed at (1, 1, 20) before the web button press, and the pull throws
        // it along -z faster than 100.
        At(cars[1], 1f, 1f, 20f);
        EventSystem.PointerDown(Find("WebButton"));
        Engine.Step(2);
        // The blown-up car loses its wheels, gets a single Burned material and flies up at 20 to
        // 25. Both cars lose their AI and controller, drop to layer 0 and are destroyed within 10
        // seconds.
        Assert.DoesNotContain(wreck.GetComponentsInChildren<Transform>(), t => t.name == "Wheel");
        Assert.Equal("Burned", wreck.GetComponentInChildren<MeshRenderer>().materials.Single().name);
        Assert.InRange(wreck.GetComponent<Rigidbody>().velocity.y, 20f, 25f);
        Assert.DoesNotContain(cars.Take(2), c => c.GetComponent<CarAIControl>().enabled || c.GetComponent<CarController>().enabled);
        Assert.True(cars[1].GetComponent<Rigidbody>().velocity.z < -100f);
        Assert.True(wreck.layer == 0 && cars[1].layer == 0);
        Assert.Equal(-10, PlayerData.Status);
        Engine.Run(10f);
        Assert.False(wreck || cars[1]);
    }

    [Fact]
    public void ShotShipFallsAndBurnsAtItsFirstCollision()
    {
        ShipDamageController ship = null;
        Game(() =>
        {
            var go = At(Make("Ship"), 0f, 20f, 30f);
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<BoxCollider>();
            Fill(go.AddComponent<ShipMoveController>());
            go.AddComponent<ShipActor>();
            ship = Fill(go.AddComponent<ShipDamageController>());
            // The fire effect starts hidden, so the shot is what turns it on.
            Get<GameObject>(ship, "_fireEffect").SetActive(false);
            Set(ship, "_engineEffects", new[] { Make("Engine", go.transform) });
            Set(ship, "_shipMeshes", new[] { Make("Hull", go.transform).AddComponent<MeshRenderer>() });
        });
        string shot = null;
        EventsManager.EventOccured += e => shot = e;
        Boom(ship.transform.position);
        Engine.Step(2);
        Assert.True(Get<GameObject>(ship, "_fireEffect").activeSelf && !ship.transform.Find("Engine").gameObject.activeSelf);
        Assert.Equal("ShipGetShot", shot);
        Engine.Run(1f);
        var hull = ship.GetComponentInChildren<MeshRenderer>();
        // One second after the shot the ship falls faster than 5 with no materials on the hull. By
        // three seconds the hull has a single Burned material and an explosion exists, and ten
        // more seconds remove the ship.
        Assert.True(ship.GetComponent<Rigidbody>().velocity.y < -5f && hull.materials.Length == 0);
        Engine.Run(2f);
        Assert.Equal("Burned", hull.materials.Single().name);
        Assert.False(Gone("CarExplosion(Clone)"));
        Engine.Run(10f);
        Assert.False(ship);
    }

    static T Pickup<T>(float z) where T : CollectableObject
    {
        // A pickup at height 1 on a trigger sphere, with an inactive Look child that shows when
        // the player comes near.
        var p = At(Make(typeof(T).Name + "Pickup"), 0f, 1f, z);
        Make("Look", Trigger<SphereCollider>(p).transform, false);
        return p.AddComponent<T>();
    }

    static string HudText() { return Get<Text>(Get<TextPanel>(UiManager.Instance, "_ingameTextPanel"), "_textField").text; }

    [Fact]
    public void PlayerSeesPickupsNearAndCollectsMoneyAidAndAHiddenObject()
    {
        Engine.LoadScene("Menu");
        Engine.Step(2);
        Game(() => { Pickup<Money>(10f); Pickup<Aid>(-10f); Pickup<HiddenObject>(30f).Index = 3; });
        var look = Find("Look");
        Walk(0f, 5f);
        // Look shows at 5 units from the money pickup and hides again at 10.
        Assert.True(look.activeSelf);
        Walk(0f);
        Assert.False(look.activeSelf);
        int cash = PlayerData.Money;
        Walk(0f, 10f);
        Assert.True(Gone("MoneyPickup") && Find<AudioSource>("Cash").isPlaying);
        // A money pickup adds between 50 and 99, shown as "$" and the sum with no space.
        Assert.InRange(PlayerData.Money - cash, 50, 99);
        Assert.Equal("$" + PlayerData.Money, Get<Text>(UiManager.Instance, "_moneyTextField").text);

        Linker.PlayerDamageCtr.TakeDamage(40f);
        var health = Get<CustomSlider>(UiManager.Instance, "_healthSlider").GetComponent<Image>();
        // 40 damage leaves a fill of 0.6, as on a health of 100, and the aid fills it back to 1
        // with the restore notice.
        Assert.Equal(0.6f, health.fillAmount, 3);
        Walk(0f, -10f);
        Assert.True(Gone("AidPickup") && health.fillAmount == 1f);
        Assert.Equal(LocalizationManager.GetText("HealthRestored"), HudText());

        Walk(0f, 30f);
        Assert.True(PlayerData.IsHidObjCollected(3) && PlayerData.HiddenObjectsCollected == 1);
        // Hidden object 3 is saved as collected, its notice ends in 19 and the analytics event
        // reports one found. Loading Game again leaves that pickup inactive.
        Assert.Equal(LocalizationManager.GetText("HiddentObjectNotice") + 19, HudText());
        Assert.Equal(1, AppMetrica.Instance.Events.Single(e => e.Name == "Hidden objects found").Parameters["Total found"]);
        Game(() => Pickup<HiddenObject>(30f).Index = 3);
        Assert.False(Find("HiddenObjectPickup").activeSelf);
    }
}
