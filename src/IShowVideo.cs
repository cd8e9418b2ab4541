/// <summary>
/// Opens a rewarded ad offer and is told when the offer panel closes, watched or not.
/// </summary>
public interface IShowVideo
{
    void OnRewardedPanelClosed();
}
