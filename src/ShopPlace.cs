/// <summary>
/// Cave place whose camera arrival opens the shop instead of the lock icon.
/// </summary>
public class ShopPlace : CavePlace
{
    public override void OnCamArrived()
    {
        CaveMenu.Instance.ShowShop();
    }
}
