/*
 * Health pickup: on player contact the base class destroys the object, then health is restored, a
 * localized message is shown and a sound plays.
 */
using UnityEngine;

public class Aid : CollectableObject {

    protected override void OnPickedUp()
    {
        base.OnPickedUp();

        Linker.PlayerDamageCtr.RestoreHealth();
        UiManager.Instance.ShowIngameText(LocalizationManager.GetText("HealthRestored"));

        // The sound is skipped when no SoundManager exists in the scene.
        if (SoundManager.Instance)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Aid);
	}

}
