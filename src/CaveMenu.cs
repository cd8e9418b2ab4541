/*
 * Drives the cave scene's UI: it switches between the main, place and shop panels, moves the cave
 * camera between the start view and selected places, and handles buying and equipping shop items
 * through the shop manager and player data. The last awakened instance is exposed statically.
 * Reward panels are opened with this menu as their IShowVideo receiver, and their close callback
 * refreshes the money display.
 */
using AppodealAds.Unity.Api;
using SimpleShop;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Управление подземельем
public class CaveMenu : MonoBehaviour, IShowVideo
{
    /// <summary>
    /// Set in Awake; holds the most recently awakened menu.
    /// </summary>
    public static CaveMenu Instance;


    [SerializeField]
    private GameObject _shopPanel;//Панель с магазином
    [SerializeField]
    private GameObject _cavePanel;//Панель с местом для улучшений
    [SerializeField]
    private GameObject _mainPanel;//Основная панель

    [SerializeField]
    private RewardedAdPanelScript _rewardPanel;//Панель с предложением просмотреть видоелкламу

    [SerializeField]
    private List<CavePlace> _places = new List<CavePlace>();//Места в пещере

    [SerializeField]
    private GameObject _lockIcon;


    [SerializeField]
    private CaveCamera _caveCam;
    [SerializeField]
    private Transform _startCamPosition;

    [SerializeField]
    private Text _moneyText;
    [SerializeField]
    private Text _priceText;
    [SerializeField]
    private GameObject _pricePanel;

    [SerializeField]
    private GameObject _buyButton;
    [SerializeField]
    private GameObject _equipButton;



    /// <summary>
    /// Item last passed to ShowShopItemUI; the buy and equip handlers act on it, and it stays null
    /// until an item is focused.
    /// </summary>
    private ShopItem _focusedItem;


    private void Awake()
    {
        Instance = this;
    }


    /// <summary>
    /// Если есть музыка - то переключить на музыку пещеры
    /// </summary>
    void Start()
    {
        // Skipped when no SoundManager instance exists.
        if (SoundManager.Instance)
            SoundManager.Instance.SwitchMusic(SoundManager.MusicName.Cave);
    }


    /// <summary>
    /// Показать магазин(на экран) и обновит /индикатор монет/
    /// </summary>
    public void ShowShop()
    {
        _cavePanel.SetActive(false);
        _shopPanel.SetActive(true);
        ShopSceneManager.Instance.ShowShop<Skin>();
        UpdateMoneyIndicator();
    }
    public void UpdateMoneyIndicator()
    {
        // Example: 150 money is shown as "$ 150".
        _moneyText.text = string.Format("$ {0}", PlayerData.Money);
    }


    /// <summary>
    /// Показать UI элементы для этого предмета магазина.
    /// </summary>
    /// <param name="item"></param>
    public void ShowShopItemUI(ShopItem item)
    {
        _focusedItem = item;
       
        
        // Equipped items get no controls, bought ones get the equip button, and the rest get price
        // and buy. This only activates elements, so callers hide the previous set with
        // HideShopItemUI first.
        if (item.Equiped) return; 

        else
    if (item.Bought)
        {
            _equipButton.SetActive(true);
        }
        else
        {
            _pricePanel.SetActive(true);
            _priceText.text = item.Price.ToString();

            _buyButton.SetActive(true);
        }
                
    }

    /// <summary>
    /// Скрыть все элементы UI магазина.
    /// </summary>
    public void HideShopItemUI()
    {
        _buyButton.SetActive(false);
        _equipButton.SetActive(false);
        _pricePanel.SetActive(false);
    }


    /// <summary>
    /// Купить ТОВАР.
    /// </summary>
    public void BuyClicked()
    {
        if (_focusedItem == null)
            return;

        if (_focusedItem.Equiped)
            return;

        if (_focusedItem.Bought)
            return;

        // Money equal to the price is enough; a price of 100 with 99 money opens the
        // not-enough-money panel instead.
        if (_focusedItem.Price > PlayerData.Money)
        {
            ShowNotEnoughtMoneyPanel();
            return;
        } 
       
        

        // A purchased item is equipped straight away.
        ShopManager.BuyItem(_focusedItem);
        ShopManager.EquipItem(_focusedItem);

        if (AnalyticManager.Instance)
            AnalyticManager.Instance.ShopItemBought(_focusedItem.Name);

        // Hiding and then showing again makes the controls match the item's new bought or equipped
        // state.
        HideShopItemUI();
        ShowShopItemUI(_focusedItem);
        UpdateMoneyIndicator();
    }

    /// <summary>
    /// Надеть shop ТОВАР.
    /// </summary>
    public void EquipClicked()
    {
        if (_focusedItem == null)
            return;

        // Bought is not checked here; ShowShopItemUI activates the equip button only for bought
        // items.
        if (_focusedItem.Equiped)
            return;


        ShopManager.EquipItem(_focusedItem);
        HideShopItemUI();
        ShowShopItemUI(_focusedItem);
    }

    /// <summary>
    /// Покажет панель видеорекламы и даст награду (место AdPanel и метод)
    /// </summary>
    public void ShowAdditionalMoneyPanel()
    {
        // Passes this menu as the receiver of the panel's callback.
        _rewardPanel.ShowPanel(RewardPanelTypes.AddMoney, this);
    }

   
    public void ShowNotEnoughtMoneyPanel()
    {
        _rewardPanel.ShowPanel(RewardPanelTypes.NotEnoughtMoney, this);
    }

    /// <summary>
    /// IShowVideo callback; it refreshes the money text because a reward may have changed the
    /// balance.
    /// </summary>
    public void OnRewardedPanelClosed()
    {
        UpdateMoneyIndicator();
    }


    /// <summary>
    /// Показать Интерфейс
    /// </summary>
    public void ShowCave()
    {
        // Leaves the shop: hides its panel and item controls, clears the shop contents, disables
        // the shop camera and returns to the starting cave view.
        _shopPanel.SetActive(false);
        HideShopItemUI();

        ShopSceneManager.Instance.ClearShop();
        ShopSceneManager.Instance.DisableShopCam();
        ResetCamPosition();
    }    



    /// <summary>
    /// Замок на карте
    /// </summary>
    /// <param name="show"></param>
    public void ShowLockIcon(bool show)
    {
        _lockIcon.SetActive(show);
    }


  
    public void ShowPlace(string placeName)
    {
        // First throws InvalidOperationException if no place has this name; with duplicate names
        // the earliest in the list wins.
        CavePlace place = _places.First(p => p.Name == placeName);
        _caveCam.MoveTo(place);
        _cavePanel.SetActive(true);
        _mainPanel.SetActive(false);

        // Place markers stay hidden while zoomed in, and ResetCamPosition restores them.
        ShowPlacesUI(false);

        // Sound and analytics are optional singletons that are skipped when absent.
        if (SoundManager.Instance)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.CavePlaceClick);

        if (AnalyticManager.Instance)
            AnalyticManager.Instance.CavePlaceSelected(placeName);
    }

    public void ResetCamPosition()
    {
        _caveCam.MoveTo(_startCamPosition);
        _cavePanel.SetActive(false);
        _mainPanel.SetActive(true);

        ShowPlacesUI(true);
    }

    private void ShowPlacesUI(bool show)
    {
        foreach (CavePlace p in _places)
            p.ShowUI(show);
    }


    public void ToCity()
    {
        // Scene names must match scenes added to the build settings.
        SceneManager.LoadScene("Game");
    }

    public void ToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
