/*
 * Builds the Cave scene from code: the cave with its four places above, the shop room twenty
 * metres below, and one CaveMenu that every place button and panel button calls. The menu is given
 * the cave camera, the place list, its panels and the shop texts. The tile manager is given its
 * holder and tile prefab, and the shop scene manager is given the shop camera and the scroll
 * control. RegisterShopPrefabs reads the shop item list and registers one prefab for each entry
 * under its scene object name, so the shop can load it by path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>The Cave scene: the cave menu, its places and camera, the skin shop and its tiles.</summary>
public static class CaveScene
{
    /// <summary>The cave's places: name, position; the one named "Shop" opens the shop.</summary>
    private static readonly (string Name, Vector3 Position)[] PlaceSpots =
    {
        ("Shop", new Vector3(-8f, 0f, 6f)), ("Gym", new Vector3(-3f, 0f, 10f)),
        ("Lab", new Vector3(3f, 0f, 10f)), ("Garage", new Vector3(8f, 0f, 6f)),
    };

    public static void Build()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        var menu = Make("CaveMenu").AddComponent<CaveMenu>();

        // The cave camera is the main camera: the shop camera turns it off while the shop is open.
        var start = Make("StartCamPosition").transform;
        start.position = new Vector3(0f, 4f, -10f);
        start.rotation = Quaternion.Euler(10f, 0f, 0f);
        var cam = Make("Main Camera");
        cam.tag = "MainCamera";
        // The camera starts on the start marker's pose, four metres up and ten back from the
        // origin, pitched 10 degrees down toward the places.
        cam.transform.position = start.position;
        cam.transform.rotation = start.rotation;
        cam.AddComponent<Camera>();
        Set(menu, "_caveCam", cam.AddComponent<CaveCamera>());
        Set(menu, "_startCamPosition", start);

        var places = new List<CavePlace>();
        foreach (var spot in PlaceSpots)
        {
            // Only the spot named Shop gets a ShopPlace. Every other spot gets a plain CavePlace,
            // and each object is named after its spot with Place added.
            var place = spot.Name == "Shop" ? Make(spot.Name + "Place").AddComponent<ShopPlace>() : Make(spot.Name + "Place").AddComponent<CavePlace>();
            place.transform.position = spot.Position;
            var point = Make("CamPoint", place.transform).transform;
            point.localPosition = new Vector3(0f, 2f, -4f);
            // Reading point.position gives the right world position only because the place was
            // moved before its child was made. For the Shop at (-8, 0, 6), the point lands at (-8,
            // 2, 2) and looks along (0, -1, 4): forward and slightly down, at a spot one metre
            // above the place.
            point.rotation = Quaternion.LookRotation(spot.Position + Vector3.up - point.position);
            var placeCanvas = MakeUi("Canvas", place.transform);
            placeCanvas.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            // The foreach variable is fresh on each pass, so each button's lambda keeps its own
            // spot name rather than the last one.
            MenuScene.Button("SelectButton", placeCanvas.transform, () => menu.ShowPlace(spot.Name));
            Set(place, "_placeName", spot.Name);
            Set(place, "_camPoint", point);
            Set(place, "_canvas", placeCanvas);
            places.Add(place);
        }
        // Places are added in the order of PlaceSpots, so the menu's list runs Shop, Gym, Lab,
        // Garage.
        Set(menu, "_places", places);

        var canvas = MakeUi("Canvas");
        canvas.AddComponent<Canvas>();
        var main = MakeUi("MainPanel", canvas.transform);
        // The main panel starts active, while the cave, shop and price panels start hidden. The
        // menu's methods switch between them.
        MenuScene.Button("CityButton", main.transform, menu.ToCity);
        MenuScene.Button("MenuButton", main.transform, menu.ToMenu);
        var cave = MakeUi("CavePanel", canvas.transform, false);
        MenuScene.Button("BackButton", cave.transform, menu.ResetCamPosition);
        var shop = MakeUi("ShopPanel", canvas.transform, false);
        MenuScene.Button("BackButton", shop.transform, menu.ShowCave);
        MenuScene.Button("AddMoneyButton", shop.transform, menu.ShowAdditionalMoneyPanel);
        // The ShopTypeButton can only be added once the Button's object exists. So the button is
        // made with an empty action, and the component's OnClick is attached two lines down, after
        // its shop type is set.
        var skins = MenuScene.Button("SkinsButton", shop.transform, () => { }).gameObject.AddComponent<ShopTypeButton>();
        Set(skins, "_shopType", "Skin");
        skins.GetComponent<Button>().onClick.AddListener(skins.OnClick);
        var price = MakeUi("PricePanel", shop.transform, false);
        Set(menu, "_mainPanel", main);
        Set(menu, "_cavePanel", cave);
        Set(menu, "_shopPanel", shop);
        Set(menu, "_lockIcon", MakeUi("LockIcon", cave.transform, false));
        Set(menu, "_moneyText", MakeUi("MoneyText", shop.transform).AddComponent<Text>());
        Set(menu, "_pricePanel", price);
        Set(menu, "_priceText", MakeUi("PriceText", price.transform).AddComponent<Text>());
        // The buy and equip buttons start hidden. Only the objects are handed to the menu, not the
        // Button components.
        Set(menu, "_buyButton", MenuScene.Button("BuyButton", shop.transform, menu.BuyClicked, false).gameObject);
        Set(menu, "_equipButton", MenuScene.Button("EquipButton", shop.transform, menu.EquipClicked, false).gameObject);
        Set(menu, "_rewardPanel", MenuScene.RewardPanel("MoneyRewardPanel", canvas.transform));

        // The shop room below the cave: items stand in a row along x from the tile holder.
        var tiles = Make("TileManager").AddComponent<TileManager>();
        var holder = Make("TileHolder", tiles.transform).transform;
        // The holder sits twenty metres below the cave floor, where the shop items are laid out.
        holder.position = new Vector3(0f, -20f, 0f);
        Set(tiles, "_tileHolder", holder);
        Set(tiles, "_tilePrefab", Engine.Prefab("Tile", g =>
        {
            g.AddComponent<Tile>();
            Make("Floor", g.transform).AddComponent<MeshRenderer>().transform.localScale = new Vector3(10f, 0.1f, 10f);
        }));

        var shopCam = Make("ShopCamera", null, false);
        // The shop camera stands 1.5 m above the holder and 4 m back, pitched 10 degrees down like
        // the cave camera. It starts inactive.
        shopCam.transform.position = new Vector3(0f, -18.5f, -4f);
        shopCam.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
        shopCam.AddComponent<Camera>();
        var body = shopCam.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 2f;
        // With gravity off and only x left free, any velocity given to the body moves the camera
        // along the row of items only. A drag of 2 slows it to a stop.
        body.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        var shopCamera = shopCam.AddComponent<ShopCamera>();
        Set(shopCamera, "_moveSpeed", 0.1f);
        // The scroll control lives on the main canvas and starts hidden, next to the shop panel.
        var scroll = MakeUi("ShopScroll", canvas.transform, false).AddComponent<ShopScroll>();
        Set(scroll, "_touchSense", 5f);
        var shopManager = Make("ShopSceneManager").AddComponent<ShopSceneManager>();
        Set(shopManager, "_shopCam", shopCamera);
        Set(shopManager, "_shopScroll", scroll);
        Set(shopManager, "_scrollVelocityTreshold", 2f);
    }

    /// <summary>A blank placeholder prefab for each shop item, under "Shop objects prefabs/name".</summary>
    public static void RegisterShopPrefabs()
    {
        // Every SceneObjectPrefabName element anywhere in the document yields one prefab. An empty
        // list registers none.
        var items = XDocument.Parse(Resources.Load<TextAsset>("Shop_items_data").text);
        foreach (var name in items.Descendants("SceneObjectPrefabName").Select(e => e.Value))
        {
            Engine.RegisterAsset("Shop objects prefabs/" + name, Engine.Prefab(name, g =>
            {
                g.AddComponent<Animator>();
                g.AddComponent<ShopSceneObject>();
                var mesh = Make("Body", g.transform).AddComponent<SkinnedMeshRenderer>();
                // The body's bounds run from y 0 to 2, 1.5 m wide and 0.6 m deep.
                mesh.bounds = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(1.5f, 2f, 0.6f));
                MakeUi("Frame", g.transform).AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            }));
        }
    }
}
