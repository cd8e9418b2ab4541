/*
 * A collectable whose collected state is kept per Index. Awake hides it if that index was already
 * saved. Pickup saves the index and bumps the total, then notifies the UI, sound and analytics
 * with the new total, each only if its manager exists.
 */
using UnityEngine;
public class HiddenObject : CollectableObject
{
    public int Index;
    protected void Awake()
    {
        if(PlayerData.IsHidObjCollected(Index))
        {
            this.gameObject.SetActive(false);
        }
    }
    protected override void OnPickedUp()
    {
        base.OnPickedUp();
        PlayerData.OnHidObjCollected(Index);
        PlayerData.HiddenObjectsCollected++;
        if(UiManager.Instance)
        {
            UiManager.Instance.ShowHiddenObjectNotice();
        }
        if(SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.HiddenObject);
        }
        if(AnalyticManager.Instance)
        {
            AnalyticManager.Instance.HidObjFound(PlayerData.HiddenObjectsCollected);
        }
    }
}
