/*
 * Pickup adds a random 50 to 99 money, since int Random.Range excludes its maximum, and refreshes
 * the money display.
 */
using UnityEngine;
public class Money : CollectableObject
{
    protected override void OnPickedUp()
    {
        base.OnPickedUp();
        PlayerData.Money += Random.Range(50, 100);
        UiManager.Instance.SetMoney();
        if(SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Cash);
        }
    }
}
