/*
 * Drives the Cave scene with simulated taps, touch swipes and engine frames. It checks camera
 * flights to cave places, the skin shop's layout, swipe scrolling and snapping, buying and
 * equipping, the rewarded-video offer, a saved skin surviving a simulated restart, and the scene
 * buttons. Objects are found by a parent and child name, each click is followed by one frame, and
 * a swipe queues one moved touch per frame. Before each test the shop's static caches are reset,
 * so each test starts like a fresh process over the current data folder.
 */
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using SimpleShop;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

public class CaveTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this reset runs before each one.
    /// </summary>
    public CaveTests() { ResetShopCaches(); }

    /// <summary>The shop's static caches as at a process start: its items unread, its save path from this data folder.</summary>
    private static void ResetShopCaches()
    {
        // Nulling the cached item list makes the next ShopManager read load the items again.
        typeof(ShopManager).GetField("_shopItems", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Emits a direct call to Serializer's static constructor and runs it, so its static state
        // is computed again. The runtime otherwise runs a type initializer only once per process.
        var init = new DynamicMethod("InitSerializer", null, null, typeof(Serializer), true);
        init.GetILGenerator().Emit(OpCodes.Call, typeof(Serializer).TypeInitializer);
        init.GetILGenerator().Emit(OpCodes.Ret);
        init.Invoke(null, null);
    }

    /// <summary>
    /// Takes a "Parent/Child" path and returns the first object named Child whose immediate parent
    /// is named Parent. Segments past the second are ignored, and First throws when nothing
    /// matches.
    /// </summary>
    private static GameObject At(string path)
    {
        var names = path.Split('/');
        return Engine.Objects.First(g => g.name == names[1] && g.transform.parent && g.transform.parent.name == names[0]);
    }

    private static void Click(string path) { Click(At(path)); }
    /// <summary>
    /// The extra frame lets changes that take effect a frame later land before the caller asserts.
    /// </summary>
    private static void Click(GameObject button)
    {
        EventSystem.Click(button);
        Engine.Step(1);
    }
    /// <summary>
    /// Taps the first Button found under the place's root object; for example, "Gym" selects
    /// GymPlace.
    /// </summary>
    private static void SelectPlace(string place) { Click(Find(place + "Place").GetComponentInChildren<Button>().gameObject); }

    private static void LoadCave()
    {
        Engine.LoadScene("Menu");
        Engine.Step(2);
        Engine.LoadScene("Cave");
        Engine.Step(2);
    }

    private static void OpenShop()
    {
        LoadCave();
        SelectPlace("Shop");
        Engine.Step(100);
    }

    /// <summary>
    /// A negative dx moves the shop camera toward higher x. Three frames of -40 carry it from
    /// Classic at 0 to Stealth at 3.
    /// </summary>
    private static void Swipe(float dx, int frames = 3)
    {
        for (int i = 0; i < frames; i++)
        {
            Input.AddTouch(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, 0f) });
            Engine.Step(1);
        }
    }

    private static float ShopCamX { get { return Find("ShopCamera").transform.position.x; } }
    private static GameObject Skin(string name) { return Find(name + "Skin(Clone)"); }
    /// <summary>
    /// A skin counts as focused only when its Animator flag is set and its Frame child is active.
    /// </summary>
    private static bool Focused(string name) { return Skin(name).GetComponent<Animator>().GetBool("Focused") && Skin(name).transform.Find("Frame").gameObject.activeSelf; }
    /// <summary>
    /// Gives, in this order, whether the buy button, the price panel and the equip button are
    /// visible; an unowned skin in focus gives true, true, false.
    /// </summary>
    private static bool[] BuyPriceEquip() { return new[] { "BuyButton", "PricePanel", "EquipButton" }.Select(n => Find(n).activeSelf).ToArray(); }
    private static ShopItem Item(string name) { return ShopManager.GetItemsByType<Skin>().First(i => i.Name == name); }

    [Fact]
    public void ChoosingAPlaceFliesTheCameraThereAndBack()
    {
        LoadCave();
        var cam = Find("Main Camera").transform;
        var point = Find("GymPlace").transform.Find("CamPoint");
        float distance = Vector3.Distance(cam.position, point.position), angle = Quaternion.Angle(cam.rotation, point.rotation);
        SelectPlace("Gym");
        Assert.True(Find("CavePanel").activeSelf);
        Assert.False(Find("MainPanel").activeSelf);
        Assert.All(Engine.Objects.Where(g => g.GetComponent<CavePlace>()), p => Assert.False(p.transform.Find("Canvas").gameObject.activeSelf));
        Assert.True(Find<AudioSource>("CavePlaceClick").isPlaying);
        Assert.Equal("Gym", AppMetrica.Instance.Events.Last(e => e.Name == "Cave place selected").Parameters["Name"]);

        Engine.Step(20);
        float left = Vector3.Distance(cam.position, point.position);
        // Position and rotation close in together: the fraction of distance left equals the
        // fraction of angle left, to two decimals.
        Assert.Equal(left / distance, Quaternion.Angle(cam.rotation, point.rotation) / angle, 2);
        Engine.Step(10);
        // The next ten frames bring the camera 0.2 closer each, a constant rate at this stage.
        Assert.Equal(left - 10f * 0.2f, Vector3.Distance(cam.position, point.position), 3);
        Assert.False(Find("LockIcon").activeSelf);
        Engine.Step(60);
        // Ninety frames after the tap the camera sits exactly on the point, and only then is the
        // lock icon shown.
        Assert.Equal(point.position, cam.position);
        Assert.True(Find("LockIcon").activeInHierarchy);

        Click("CavePanel/BackButton");
        Assert.True(Find("MainPanel").activeSelf);
        Assert.False(Find("CavePanel").activeSelf);
        Assert.All(Engine.Objects.Where(g => g.GetComponent<CavePlace>()), p => Assert.True(p.transform.Find("Canvas").gameObject.activeSelf));
        Engine.Step(100);
        Assert.Equal(Find("StartCamPosition").transform.position, cam.position);
    }

    [Fact]
    public void ArrivingAtTheShopLaysOutTheSkinsAndBackClearsThem()
    {
        PlayerData.Money = 700;
        OpenShop();
        Assert.True(Find("ShopPanel").activeSelf);
        Assert.False(Find("CavePanel").activeSelf);
        var skins = Engine.Objects.Where(g => g.GetComponent<ShopSceneObject>()).ToArray();
        // Skins stand in this order along x, 3 apart, all at y -20 and z 0 and turned 180 degrees
        // about y. Floor tiles run 10 apart, starting from -5.
        Assert.Equal(new[] { "Classic", "Stealth", "Arctic", "Gold", "Lava" }.Select(n => n + "Skin(Clone)"), skins.Select(g => g.name));
        Assert.Equal(new[] { 0f, 3f, 6f, 9f, 12f }, skins.Select(g => g.transform.position.x));
        Assert.All(skins, g => Assert.Equal(new Vector3(0f, -20f, 0f), g.transform.position - g.transform.position.x * Vector3.right));
        Assert.All(skins, g => Assert.Equal(180f, g.transform.eulerAngles.y, 3));
        Assert.Equal(new[] { -5f, 5f, 15f, 25f }, Engine.Objects.Where(g => g.GetComponent<Tile>()).Select(g => g.transform.position.x));
        Assert.True(Find("ShopCamera").activeSelf);
        Assert.False(Find("Main Camera").activeSelf);
        Assert.True(Find("ShopScroll").activeSelf);
        Assert.Equal("$ 700", Find<Text>("MoneyText").text);
        // On opening, the camera rests on Classic at x 0 and none of the three controls shows for
        // it.
        Assert.True(Focused("Classic"));
        Assert.Equal(0f, ShopCamX);
        Assert.Equal(new[] { false, false, false }, BuyPriceEquip());
        Click("ShopPanel/SkinsButton");
        Assert.Equal("Skin", AppMetrica.Instance.Events.Last().Parameters["Type"]);
        Swipe(-40f);
        Engine.Step(150);

        Click("ShopPanel/BackButton");
        // Back destroys every spawned skin and tile and swaps the cameras back.
        Assert.DoesNotContain(Engine.Objects, g => g.GetComponent<ShopSceneObject>() || g.GetComponent<Tile>());
        Assert.False(Find("ShopCamera").activeSelf);
        Assert.True(Find("Main Camera").activeSelf);
        Assert.True(Find("MainPanel").activeSelf);
        Engine.Step(100);
        Assert.Equal(Find("StartCamPosition").transform.position, Find("Main Camera").transform.position);
        SelectPlace("Shop");
        Engine.Step(100);
        Assert.Equal(new[] { false, false, false }, BuyPriceEquip());
    }

    [Fact]
    public void SwipesScrollWithinTheRowAndSnapToTheNextSkin()
    {
        OpenShop();
        // A -4 swipe leaves the camera where it is. A -40 swipe followed by snapping settles on
        // Stealth at 3, with its 500 price shown.
        Swipe(-4f);
        Assert.Equal(0f, ShopCamX);
        Swipe(-40f);
        Assert.False(Focused("Classic"));
        Engine.Step(150);
        Assert.Equal(3f, ShopCamX);
        Assert.True(Focused("Stealth"));
        Assert.Equal(new[] { true, true, false }, BuyPriceEquip());
        Assert.Equal("500", Find<Text>("PriceText").text);

        Swipe(-40f);
        Engine.Step(40);
        Assert.InRange(ShopCamX, 3.5f, 5.5f);
        float snapping = ShopCamX;
        // One swipe frame during a snap halts it: the camera keeps the position that frame left it
        // at for 100 frames, and Arctic never gains focus.
        Swipe(-40f, 1);
        float stopped = ShopCamX;
        Engine.Step(100);
        Assert.Equal(stopped, ShopCamX);
        Assert.InRange(stopped, snapping, 5.5f);
        Assert.False(Skin("Arctic").GetComponent<Animator>().GetBool("Focused"));

        // Long swipes either way clamp the camera one unit past the row's ends: -1 before Classic
        // at 0, and 13 past Lava at 12.
        Swipe(400f, 10);
        Engine.Step(1);
        Assert.Equal(-1f, ShopCamX);
        Swipe(-400f, 30);
        Engine.Step(1);
        Assert.Equal(13f, ShopCamX);
    }

    [Fact]
    public void BuyingSpendsTheMoneyAndEquipsTheSkinAndEquipSwitchesBack()
    {
        PlayerData.Money = 700;
        OpenShop();
        Swipe(-40f);
        Engine.Step(150);
        Click("ShopPanel/BuyButton");
        // Stealth costs 500, so 700 becomes 200. Buying also equips it and unequips Classic, and
        // an owned, equipped skin shows no controls.
        Assert.Equal(200, PlayerData.Money);
        Assert.Equal("$ 200", Find<Text>("MoneyText").text);
        Assert.True(Item("Stealth").Bought && Item("Stealth").Equiped);
        Assert.False(Item("Classic").Equiped);
        Assert.Contains("Shop item bought", Events());
        Assert.Equal(new[] { false, false, false }, BuyPriceEquip());

        Swipe(40f, 6);
        Engine.Step(150);
        Assert.True(Focused("Classic"));
        // Back on Classic, which is owned but no longer equipped, only the equip button shows.
        Assert.Equal(new[] { false, false, true }, BuyPriceEquip());
        Click("ShopPanel/EquipButton");
        Assert.Equal(new[] { false, false, false }, BuyPriceEquip());
        // Reloading the items shows the equip switch was saved.
        ResetShopCaches();
        Assert.True(Item("Classic").Equiped && Item("Stealth").Bought && !Item("Stealth").Equiped);
    }

    [Fact]
    public void TooLittleMoneyOffersAVideoAndTheMoreMoneyButtonTheAddMoneyOffer()
    {
        PlayerData.Money = 100;
        OpenShop();
        Swipe(-40f);
        Engine.Step(150);
        // With 100 against a price of 500, the tap opens the offer under the not-enough-money
        // title and buys nothing.
        Click("ShopPanel/BuyButton");
        var offer = Find<RewardedAdPanelScript>("MoneyRewardPanel");
        Assert.True(offer.gameObject.activeSelf);
        Assert.Equal(LocalizationManager.GetText("NotEnoughtMoneyTitle"), offer.PanelTitle.text);
        Assert.False(Item("Stealth").Bought);
        // With the network reported reachable and a rewardedVideo placement set to finish, the
        // watch button can play a video.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Advertisement.MakeReadyForTest("rewardedVideo", ShowResult.Finished);
        Click(offer.transform.Find("WatchButton").gameObject);
        Assert.False(offer.gameObject.activeSelf);
        // A finished video adds 1000, turning 100 into 1100, and the panel closes.
        Assert.Equal("$ 1100", Find<Text>("MoneyText").text);

        Click("ShopPanel/AddMoneyButton");
        Assert.Equal(LocalizationManager.GetText("AddMoneyTitle"), offer.PanelTitle.text);
        // Money is changed without going through the UI; closing the panel shows the text read
        // again from PlayerData.
        PlayerData.Money = 5;
        Click(offer.transform.Find("CloseButton").gameObject);
        Assert.Equal("$ 5", Find<Text>("MoneyText").text);
    }

    [Fact]
    public void ASkinBoughtInOneRunIsEquippedAndWornInTheNext()
    {
        PlayerData.Money = 500;
        OpenShop();
        Swipe(-40f);
        Engine.Step(150);
        Click("ShopPanel/BuyButton");

        // Setting the host up again on the same data folder and rereading the shop caches plays
        // the part of a new run over the saved data.
        GameHost.Setup(DataPath);
        ResetShopCaches();
        Engine.LoadScene("Game");
        Engine.Step(1);
        Assert.Equal("Stealth", Find("Hero").transform.Find("Body").GetComponent<SkinnedMeshRenderer>().materials[0].name);

        OpenShop();
        // The shop opens on the equipped skin rather than Classic, and its price of 500 took all
        // the money.
        Assert.Equal(3f, ShopCamX);
        Assert.True(Focused("Stealth"));
        Assert.Equal(new[] { false, false, false }, BuyPriceEquip());
        Assert.Equal("$ 0", Find<Text>("MoneyText").text);
    }

    [Fact]
    public void HomeButtonOpensTheCaveAndTheCaveButtonsLeaveIt()
    {
        Engine.LoadScene("Game");
        Engine.Step(2);
        Click("GamePanel/HomeButton");
        Assert.Equal("Cave", SceneManager.GetActiveScene().name);
        Click("MainPanel/CityButton");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Click("GamePanel/HomeButton");
        Click("MainPanel/MenuButton");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HomeButtonIsHiddenOnceTheHeroStepsIntoAQuest()
    {
        Engine.LoadScene("Game");
        Engine.Step(2);
        // Builds a minimal quest with one action, an inactive border and a trigger marker placed
        // on the hero, so trigger contact in the next frames starts it.
        var quest = Make("Quest").AddComponent<QuestBase>();
        var border = Make("Border", null, false).AddComponent<MeshRenderer>();
        border.material = new Material((Shader)null);
        border.gameObject.AddComponent<QuestZoneBorder>();
        Set(quest, "_actionsList", new[] { Make("Action", quest.transform).AddComponent<QuestAction>() });
        Set(quest, "_questZoneBorder", border.GetComponent<QuestZoneBorder>());
        var marker = Make("Marker");
        marker.transform.position = Find("Hero").transform.position;
        marker.AddComponent<BoxCollider>().isTrigger = true;
        marker.AddComponent<QuestMarker>().LinkQuest(quest);
        Assert.True(At("GamePanel/HomeButton").activeSelf);
        Engine.Step(2);
        Assert.True(QuestManager.Instance.IsQuestActive);
        Assert.False(At("GamePanel/HomeButton").activeSelf);
    }
}
