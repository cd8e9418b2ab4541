/*
 * Builds the Game scene from code and makes the shared GlobalParams asset that the scene objects
 * read. Build creates the linker, the hero, the orbit camera, the HUD, the quest manager, the
 * mayor with its citizen, car and money prefabs, a fixed cinematic camera and the minimap. Fields
 * are set by name first, and Fill is called after them on each object. The hero comes first, so
 * the linker and camera can refer to him. Hud builds the UiManager with every button, joystick and
 * popup it refers to. It then hides the widgets that must start off, because they are shown only
 * when the game calls for them.
 */
using System.Linq;
using System.Xml.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The Game scene: the linker, the camera, the hero and its parts, the HUD, the quest manager, the
/// mayor and the minimap. No level content: a run or test adds the ground, walls and quests it needs.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// A shortcut to the linker instance, for code that reaches the scene's linker through
    /// GameScene.
    /// </summary>
    public static Linker Linker { get { return Linker.Instance; } }

    /// <summary>The shared tuning asset: the missile, explosion and enemy prefabs, and blank effects.</summary>
    public static GlobalParams MakeParams()
    {
        var p = ScriptableObject.CreateInstance<GlobalParams>();
        // The mask is one bit at the climb layer's index. For example, index 9 gives 1 << 9 = 512,
        // so ClimbLayerIndex must already hold its value when the asset is created.
        p.ClimbLayerMask = 1 << p.ClimbLayerIndex;
        p.PanicObjectTag = "Panic";
        p.RifleShotPrefab = Engine.Prefab("RifleShot", g => { });
        p.RifleShotEffect = new[] { Engine.Prefab("RifleShotEffect", g => { }) };
        // The missile flies straight with gravity off, on a small 0.1 m sphere, and carries the
        // asset's missile tag.
        p.FlaregunMissilePrefab = Engine.Prefab("Missile", g =>
            { g.tag = p.MissileTag; g.AddComponent<Rigidbody>().useGravity = false; g.AddComponent<SphereCollider>().radius = 0.1f; g.AddComponent<Missile>(); });
        p.FlaregunMuzzleFlashPrefab = Engine.Prefab("MuzzleFlash", g => { });
        // The explosion is a tagged trigger sphere, so it reports overlaps and does not push
        // bodies.
        p.ExplosionPrefab = Engine.Prefab("Explosion", g => { g.tag = p.ExplosionTag; g.AddComponent<SphereCollider>().isTrigger = true; });
        p.CarExplosionPrefab = Engine.Prefab("CarExplosion", g => { });
        p.BurnedMat = new Material((Shader)null) { name = "Burned" };
        p.EnemyPrefab = Engine.Prefab("Enemy", GamePrefabs.Enemy);
        p.JumpHitEffectPrefab = Engine.Prefab("JumpHitEffect", g => { });
        p.AidsEffectPrefab = Engine.Prefab("AidsEffect", g => { });
        p.HiddenEffectPrefab = Engine.Prefab("HiddenEffect", g => { });
        p.MoneyHeapPrefab = Engine.Prefab("MoneyHeap", g => { });
        return p;
    }

    public static void Build()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        var linker = Make("Linker").AddComponent<Linker>();
        // The hero is built before the camera and linker fields, because the linker needs his
        // transform.
        var hero = Hero();
        var cam = Make("MainCamera");
        cam.tag = "MainCamera";
        // The camera starts 0.8 m right, 1.7 m up and 3 m back from the origin.
        cam.transform.position = new Vector3(0.8f, 1.7f, -3f);
        cam.AddComponent<Camera>();
        var orbit = cam.AddComponent<ThirdPersonOrbitCam>();
        // Over the right shoulder: a camera straight behind would cast the web ray through the hero.
        orbit.camOffset = new Vector3(0.8f, 0.7f, -3f);
        // These fields are set by name before Fill(linker).
        Set(linker, "_params", GameHost.Params);
        Set(linker, "_orbitCam", orbit);
        Set(linker, "_currentCamTrns", cam.transform);
        Set(linker, "_playerTransform", hero.transform);
        Set(linker, "_localizationData", Resources.Load<TextAsset>("LocalizationData"));
        Fill(linker);
        // With the default count, five inactive rifle shots and five hit effects go into the
        // linker's pools.
        GamePrefabs.FillPools(linker);

        // The HUD comes before the quest manager, mayor and other managers, so its canvas and
        // widgets are in the scene when they are made.
        Hud();
        var quests = Make("QuestManager").AddComponent<QuestManager>();
        quests.QuestStartMarkerPref = Engine.Prefab("QuestMarker", GamePrefabs.QuestMarker);
        Fill(quests);
        var mayor = Make("Mayor").AddComponent<Mayor>();
        // The mayor gets one prefab each for citizens and traffic, plus the money prefab.
        mayor.CitizenPrefabs = new[] { Engine.Prefab("Citizen", GamePrefabs.Citizen) };
        mayor.TrafficPrefabs = new[] { Engine.Prefab("Car", GamePrefabs.Car) };
        mayor.MoneyPrefab = Engine.Prefab("Money", GamePrefabs.Money);
        Fill(mayor);
        Make("AdsTimer").AddComponent<AdsTimer>();
        // One fixed camera above the start, on keypad 1; keypad 0 goes back to the game camera.
        var fixedCam = Make("FixedCamera1");
        fixedCam.transform.position = new Vector3(0f, 10f, -15f);
        // The fixed camera looks down 30 degrees from ten metres up and fifteen back.
        fixedCam.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
        fixedCam.AddComponent<Camera>();
        Make("CinematicManager").AddComponent<CinematicManager>().CamButtons = new[] { new CameraButton { Cam = fixedCam, Key = KeyCode.Keypad1 } };
        Minimap();
    }

    /// <summary>The hero (tag Player) with its activity manager, movement, animation, rope, damage, ragdoll and parts.</summary>
    public static GameObject Hero()
    {
        var hero = Make("Hero");
        // The hero's tag and layer come from the shared asset. The layer is the one the params
        // name for the player.
        hero.tag = "Player";
        hero.layer = GameHost.Params.PlayerLayerIndex;
        var body = hero.AddComponent<Rigidbody>();
        // With rotation frozen, collisions and forces cannot tip the hero's body over. Only
        // scripts turn him.
        body.freezeRotation = true;
        var coll = hero.AddComponent<CapsuleCollider>();
        coll.center = new Vector3(0f, 1f, 0f);
        hero.AddComponent<Animator>();
        hero.AddComponent<RagdollController>();
        var hips = Make("Hips", hero.transform);
        // The hips hang one metre up, at the centre of the capsule. They carry their own body and
        // a 0.4 x 0.3 x 0.3 box.
        hips.transform.localPosition = new Vector3(0f, 1f, 0f);
        hips.AddComponent<Rigidbody>();
        hips.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.3f);
        var move = hero.AddComponent<MovementController>();
        Set(move, "_fallSpeed", 0.1f);
        // The jump attack trigger starts inactive.
        Set(move, "_jumpAttackCollider", Trigger("JumpAttackCollider", hero.transform, "PlayerAttack", false));
        hero.AddComponent<CharAnimController>();
        hero.AddComponent<CharDamageController>();
        var rope = hero.AddComponent<RopeController>();
        var line = Make("Rope", hero.transform).AddComponent<LineRenderer>();
        // The rope's line stays off until the rope is used.
        line.enabled = false;
        Set(rope, "_line", line);
        Set(rope, "_ropeOrigin", Make("RopeOrigin", hero.transform).transform);
        // Find returns the child named RopeOrigin made on the line above. The origin sits 0.3 m to
        // the right and 1.5 m up, at about shoulder height.
        rope.GetComponent<Transform>().Find("RopeOrigin").localPosition = new Vector3(0.3f, 1.5f, 0f);

        var detector = Make("PlayerDetector", hero.transform);
        detector.tag = GameHost.Params.PlayerDetectorTag;
        var sphere = detector.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.center = new Vector3(0f, 1f, 0f);
        // A few metres round the hero, so pickups show their children before he touches them.
        sphere.radius = 5f;
        // As set in GameHost, this layer ignores collisions with Water and with itself. The
        // detector therefore passes through water and through the rifle shots, which share the
        // layer.
        detector.layer = LayerMask.NameToLayer("Ignore Raycast");

        var climb = Make("ClimbDetector", hero.transform);
        climb.transform.localPosition = new Vector3(0f, 1f, 0f);
        var mesh = Make("Body", hero.transform).AddComponent<SkinnedMeshRenderer>();
        // The body's bounds span y 0 to 2, 0.6 m wide and 0.4 m deep, matching the capsule's
        // height around its centre at y 1.
        mesh.bounds = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(0.6f, 2f, 0.4f));
        // The suit: a default material, replaced at start by the one of the skin equipped in the shop.
        mesh.material = new Material((Shader)null) { name = "Default" };
        var wearer = mesh.gameObject.AddComponent<SkinWearer>();
        Set(wearer, "_mesh", mesh);
        // One material is made for each Name element in the shop data, named after that item.
        // SkinWearer can then pick the material whose SkinName matches the equipped skin.
        Set(wearer, "_skinMats", XDocument.Parse(Resources.Load<TextAsset>("Shop_items_data").text).Descendants("Name")
            .Select(n => new SkinMaterial { SkinName = n.Value, Mat = new Material((Shader)null) { name = n.Value } }).ToArray());
        // The climb detector shares the body mesh with the skin wearer.
        Set(climb.AddComponent<ClimbDetector>(), "_mesh", mesh);

        var manager = hero.AddComponent<ActivityManager>();
        manager.TrailRend = Make("Trail", hero.transform).AddComponent<TrailRenderer>();
        // The flaregun starts inactive.
        var gun = Make("Flaregun", hero.transform, false);
        gun.AddComponent<Animator>();
        gun.AddComponent<Aim>();
        var launcher = gun.AddComponent<RocketLauncher>();
        var muzzle = Make("Muzzle", gun.transform).transform;
        var origin = Make("ShotOrigin", gun.transform).transform;
        // The barrel's end lies outside the hero's collider, so a missile does not start inside him.
        muzzle.localPosition = origin.localPosition = new Vector3(0f, 0f, 0.5f);
        Set(launcher, "_muzzlePoint", muzzle);
        Set(launcher, "ShotOriginPoint", origin);
        gun.transform.localPosition = new Vector3(0.3f, 1.4f, 0.3f);
        var wings = Make("Wings", hero.transform);
        wings.AddComponent<Animator>();
        // The activity manager gets the gadgets it switches: the flaregun, the wings, the armour,
        // the hit trigger and the level-up effect. All of them except the wings start inactive.
        Set(manager, "_flaregun", launcher);
        Set(manager, "_flyDevice", wings.AddComponent<WingsController>());
        Set(manager, "_armorObj", Make("Armor", hero.transform, false));
        Set(manager, "_hitCollider", Trigger("HitCollider", hero.transform, "PlayerAttack", false));
        Set(manager, "_levelUpEffect", Make("LevelUpEffect", hero.transform, false));
        return hero;
    }

    private static GameObject Trigger(string name, Transform parent, string tag, bool active)
    {
        var go = Make(name, parent, active);
        go.tag = tag;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The box keeps its default size of 1 m and sits half a metre in front of the owner at
        // waist height, so the trigger covers the space just ahead.
        box.center = new Vector3(0f, 1f, 0.5f);
        return go;
    }

    /// <summary>The HUD: UiManager with every widget it references, and the popups Pause, Map, Rate and Settings.</summary>
    public static UiManager Hud()
    {
        var canvas = MakeUi("Canvas");
        canvas.AddComponent<Canvas>();
        var ui = MakeUi("UiManager", canvas.transform).AddComponent<UiManager>();
        var panel = MakeUi("GamePanel", canvas.transform);
        Set(ui, "_gamePanel", panel);
        // Each touch button's second argument is the CnControls button name that input is read by.
        // For example, "Jump" is pressed through JumpButton.
        Set(ui, "_rocketLauncherButton", MenuScene.TouchButton("RocketLauncherButton", "RocketLauncher", panel.transform));
        Set(ui, "_webButton", MenuScene.TouchButton("WebButton", "Web", panel.transform));
        Set(ui, "_flyButton", MenuScene.TouchButton("FlyButton", "Fly", panel.transform));
        Set(ui, "_jumpButton", MenuScene.TouchButton("JumpButton", "Jump", panel.transform));
        Set(ui, "_hitButton", MenuScene.TouchButton("HitButton", "Hit", panel.transform));
        Set(ui, "_shotButton", MenuScene.TouchButton("ShotButton", "Shot", panel.transform));
        Set(ui, "_actionButton", MenuScene.TouchButton("ActionButton", "Action", panel.transform));
        Set(ui, "_joystick", MakeUi("Joystick", panel.transform).AddComponent<SimpleJoystick>());
        var look = MakeUi("LookJoystick", panel.transform).AddComponent<SimpleJoystick>();
        // The look joystick gets its own axis names, so it does not feed the move joystick's axes.
        look.HorizontalAxisName = "HorizontalLook";
        look.VerticalAxisName = "VerticalLook";
        MenuScene.Button("PauseButton", panel.transform, ui.OnPauseButton);
        MenuScene.Button("MapButton", panel.transform, ui.OnMapButton);
        Set(ui, "_homeButton", MenuScene.Button("HomeButton", panel.transform, ui.OnHomeButton).gameObject);

        var pause = Popup<PausePanel>("PausePanel", "Pause", canvas.transform);
        MenuScene.Button("MenuButton", pause.transform, pause.Menu);
        MenuScene.Button("ResumeButton", pause.transform, pause.Hide);
        Set(pause, "_restartButton", MenuScene.Button("RestartButton", pause.transform, pause.Restart).gameObject);
        MenuScene.Button("SettingsButton", pause.transform, pause.ShowSettings);
        var rate = Popup<RatePanel>("RatePanel", "Rate", canvas.transform);
        Set(rate, "_appUrl", "https://store.example/app");
        // The Select lambda gets a new i on each call, so Star1 to Star5 pass 0 to 4 to ClickStar.
        // Their images are kept in that order.
        Set(rate, "_starImgs", Enumerable.Range(0, 5).Select(i => MenuScene.Button("Star" + (i + 1), rate.transform, () => rate.ClickStar(i)).image).ToArray());
        Set(rate, "_rateButton", MenuScene.Button("RateButton", rate.transform, rate.Rate).gameObject);
        // _buttonsSet and _dummyPanel are read only after Popup has run Fill on the rate panel.
        MenuScene.Button("LaterButton", Get<GameObject>(rate, "_buttonsSet").transform, rate.Later);
        MenuScene.Button("NoButton", Get<GameObject>(rate, "_buttonsSet").transform, rate.No);
        MenuScene.Button("CloseButton", Get<GameObject>(rate, "_dummyPanel").transform, rate.Hide);
        var settings = Popup<PopupPanel>("SettingsPanel", "Settings", canvas.transform);
        // The settings controls are added to the same object as its PopupPanel.
        MenuScene.SettingsPanel(settings.gameObject);
        MenuScene.Button("CloseButton", settings.transform, settings.Hide);
        var map = Popup<MapPanel>("MapPanel", "Map", canvas.transform);
        MenuScene.Button("CloseButton", map.transform, map.Hide);
        // The popup list holds pause, map, rate and settings in that order. The complete and end
        // panels are handed to the UI manager through their own fields.
        Set(ui, "_popupPanels", new PopupPanel[] { pause, map, rate, settings });
        Set(ui, "_armorPanel", MenuScene.RewardPanel("ArmorRewardPanel", canvas.transform));
        Set(ui, "_ammoPanel", MenuScene.RewardPanel("AmmoRewardPanel", canvas.transform));
        var complete = Popup<QuestCompletePanel>("QuestCompletePanel", "Complete", canvas.transform);
        var increase = MenuScene.RewardPanel("IncreaseRewardPanel", canvas.transform);
        // Declining the x3 offer goes straight to the result panel without the bonus.
        var skip = increase.transform.Find("CloseButton").GetComponent<Button>().onClick;
        // RemoveAllListeners clears the runtime listeners on the close button, including the
        // ClosePanel one that RewardPanel attached. Declining therefore does only what the new
        // listener does.
        skip.RemoveAllListeners();
        skip.AddListener(() => complete.ShowResultPanel(false));
        Set(complete, "_videoAdPanel", increase);
        Fill(complete);
        // The result panel is hidden after Fill(complete) has filled it in. It gets its own close
        // button.
        Get<GameObject>(complete, "_resultPanel").SetActive(false);
        MenuScene.Button("CloseButton", Get<GameObject>(complete, "_resultPanel").transform, complete.Hide);
        var end = Popup<EndPanel>("EndPanel", "End", canvas.transform);
        var holder = Get<EndPanelButtonHolder>(end, "_buttonHolder");
        // The end panel's four buttons are created under its button holder and stored on the
        // holder, not on the panel.
        Set(holder, "_reviveBtn", MenuScene.Button("ReviveButton", holder.transform, end.Revive).gameObject);
        Set(holder, "_restartBtn", MenuScene.Button("RestartButton", holder.transform, end.Restart).gameObject);
        Set(holder, "_resumeBtn", MenuScene.Button("ResumeButton", holder.transform, end.Hide).gameObject);
        Set(holder, "_menuBtn", MenuScene.Button("MenuButton", holder.transform, end.Menu).gameObject);
        Set(ui, "_endPanel", end);
        Set(ui, "_completePanel", complete);
        // Fill(ui) runs only after every field above is set, and the Get calls below read what it
        // filled.
        Fill(ui);
        var dialog = Get<CutsceneDialogWindow>(ui, "_cutsceneDialogWindow");
        MenuScene.Button("DialogNextButton", dialog.transform, dialog.NextClick);
        // These three fields hold GameObjects, so they are hidden directly.
        foreach (var hidden in new[] { "_shotButton", "_actionButton", "_fallEffect" }) Get<GameObject>(ui, hidden).SetActive(false);
        // These fields hold components, so each is hidden through its gameObject. All of them
        // start off until the game shows them.
        foreach (var hidden in new[] { "_actionButtonSlider", "_ammoCountPanel", "_timerPanel", "_ingameTextPanel", "_cutsceneDialogWindow",
                     "_tipsPanel", "_questBorderWarning", "_textWindow" })
            Get<Component>(ui, hidden).gameObject.SetActive(false);
        var window = Get<TextWindow>(ui, "_textWindow");
        MenuScene.Button("CloseButton", window.transform, window.Hide);
        return ui;
    }

    private static T Popup<T>(string name, string id, Transform parent) where T : PopupPanel
    {
        var popup = MakeUi(name, parent).AddComponent<T>();
        Set(popup, "PanelId", id);
        Fill(popup);
        // Each popup starts hidden once its id is set and Fill has run.
        popup.gameObject.SetActive(false);
        return popup;
    }

    /// <summary>The minimap: a 1000 x 1000 world mesh shown on a 500 x 500 map image under a 200 x 200 round mask.</summary>
    public static Minimap Minimap()
    {
        var holder = MakeUi("Minimap");
        var mask = MakeUi("Mask", holder.transform);
        ((RectTransform)mask.transform).sizeDelta = new Vector2(200f, 200f);
        var image = MakeUi("MapImage", mask.transform);
        ((RectTransform)image.transform).sizeDelta = new Vector2(500f, 500f);
        image.AddComponent<Image>();
        var world = Make("WorldMesh").AddComponent<MeshRenderer>();
        // The world mesh's bounds are centred on the origin and run from -500 to 500 m on x and z.
        world.bounds = new Bounds(Vector3.zero, new Vector3(1000f, 1f, 1000f));
        var minimap = holder.AddComponent<Minimap>();
        minimap.MapImageRect = (RectTransform)image.transform;
        Set(minimap, "_maskRect", mask.transform);
        Set(minimap, "_worldMesh", world);
        return minimap;
    }
}
