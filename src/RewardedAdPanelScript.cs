/*
 * A panel offering a reward for watching a video. ShowPanel stores the type, requester and points,
 * fills the title and text for the type and shows the panel. OnAdClick shows a no-internet notice
 * for 2 seconds, or passes the panel to AdsManager to play a rewarded video. OnVideoFinished
 * grants the reward for the type and closes the panel, and ClosePanel hides it and tells the
 * requester. IncreaseReward has no case here, so it gets no text change and no reward in these
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;

public enum RewardPanelTypes { Armor, Ammo, AddMoney, NotEnoughtMoney, IncreaseReward }

public class RewardedAdPanelScript : MonoBehaviour
{
    protected RewardPanelTypes _rewardType;
    protected IShowVideo _requester;
    protected int _rewardPoints;


    public Text PanelTitle;
    public Text PanelText;

    public GameObject NoInternetPanel;


    public virtual void ShowPanel(RewardPanelTypes type, IShowVideo requester, int rewardPoints = 0)
    {
        _requester = requester;
        _rewardType = type;
        _rewardPoints = rewardPoints;

        switch (_rewardType)
        {
            case RewardPanelTypes.Armor:
                PanelTitle.text = LocalizationManager.GetText("Bonus");

                PanelText.text = LocalizationManager.GetText("ArmorBonus");
                break;
            case RewardPanelTypes.Ammo:
                PanelTitle.text = LocalizationManager.GetText("NoAmmoTitle");
                PanelText.text = LocalizationManager.GetText("NoAmmoText");
                break;

            case RewardPanelTypes.AddMoney:
                PanelTitle.text = LocalizationManager.GetText("AddMoneyTitle");
                // The text shows the amount at the current reward level and at the next one: at
                // level 2 it shows the amounts for levels 2 and 3.
                PanelText.text = LocalizationManager.GetText("AddMoneyText_p1") + PlayerData.GetRewardMoneyAmount(PlayerData.RewardLevel)
                                    + LocalizationManager.GetText("MoneyText_p2") + PlayerData.GetRewardMoneyAmount(PlayerData.RewardLevel + 1) + LocalizationManager.GetText("MoneyText_p3");
                break;
            case RewardPanelTypes.NotEnoughtMoney:
                PanelTitle.text = LocalizationManager.GetText("NotEnoughtMoneyTitle");
                PanelText.text = LocalizationManager.GetText("NotEnoughtMoneyText_p1") + PlayerData.GetRewardMoneyAmount(PlayerData.RewardLevel)
                                    + LocalizationManager.GetText("MoneyText_p2") + PlayerData.GetRewardMoneyAmount(PlayerData.RewardLevel + 1) + LocalizationManager.GetText("MoneyText_p3");
                break;
        }

        // Shown for every type, even one with no text case, which keeps the previous text.
        gameObject.SetActive(true);

        if(AnalyticManager.Instance)
            AnalyticManager.Instance.RewardPanelShown(type);
        
    }


    public void OnAdClick()
    {
        // Only reachability is checked; with no connection the notice is hidden again by name
        // after 2 seconds.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            NoInternetPanel.SetActive(true);
            Invoke("HideNoInternetPanel", 2f);
        }
        else
        {
            // Without an AdsManager the click does nothing, and no analytics are sent.
            if (AdsManager.Instance)
            {
                AdsManager.Instance.ShowRewardedVideo(this);

                if (AnalyticManager.Instance)
                    AnalyticManager.Instance.RewardRequested(_rewardType);
            }
        }
    }

    void HideNoInternetPanel()
    {
        NoInternetPanel.SetActive(false);
    }

    public void OnVideoFinished()
    {


        switch (_rewardType)
        {
            case RewardPanelTypes.Armor:

                PlayerData.CurrentArmor = 100;
                PlayerData.ShowArmorBonus = true;

                if(UiManager.Instance)
                    UiManager.Instance.SetArmor(1);
                break;
            case RewardPanelTypes.Ammo:
                // Adds a fixed 10 rounds.
                PlayerData.AmmoCount += 10;
                break;

            case RewardPanelTypes.AddMoney:
                // Grants the amount for the level before the increase, the first amount in the
                // text, so the next video pays the next level's amount.
                PlayerData.Money += PlayerData.GetRewardMoneyAmount(PlayerData.RewardLevel);
                PlayerData.RewardLevel++;
                break;

            case RewardPanelTypes.NotEnoughtMoney:
                PlayerData.Money += PlayerData.GetRewardMoneyAmount(PlayerData.RewardLevel);
                PlayerData.RewardLevel++;
                break;
        }

        // Reached for every type, so the panel closes even when nothing was granted.
        ClosePanel();
    }


    public void ClosePanel()
    {
         gameObject.SetActive(false);
        // ShowPanel must have set the requester before the panel is closed.
        _requester.OnRewardedPanelClosed();
    }
}
