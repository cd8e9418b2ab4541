/*
 * Aiming mode for the flare gun: on enable it puts movement into aim mode and shows the weapon,
 * and on disable it reverses both. Each frame it turns the player with the camera, strafes or
 * stops by the axes, and on the Shot button fires if ammo remains and the gun is ready.
 */
using UnityEngine;
using CnControls;

public class AimActivity : ActivityBase
{
    private void OnEnable()
    {
        Movement.ToAim(true);
        Manager.Flaregun.gameObject.SetActive(true);
    }

    protected override void OnInput(float h, float v)
    {
        base.OnInput(h, v);

        Movement.RotateToCam();

        // A 0.1 dead zone on either axis keeps small stick drift from moving the player.
        if (Mathf.Abs(h) > 0.1 || Mathf.Abs(v) > 0.1)
        {
            Movement.AimMove(h, v);
        }
        else
        {
            Movement.Stop();
        }

        // Leaving aim mode does not return early, so a Shot press in the same frame is still
        // handled.
        if (CnInputManager.GetButtonDown("RocketLauncher"))
        {
            Manager.ToNormal();
        }

        if (CnInputManager.GetButtonDown("Shot"))
        {
            // With no ammo left the reward panel opens instead of firing.
            if (PlayerData.AmmoCount <= 0)
            {
                Manager.ShowNoAmmoPanel();
                return;
            }
            if (Manager.Flaregun.IsReady)
            {
                Manager.Flaregun.Shot();
                Anim.Shot();
                // Ammo is spent only when the gun was ready and actually fired.
                PlayerData.AmmoCount--;

                UiManager.Instance.SetAmmo();
            }
        }
    }

    private void OnDisable()
    {
        Movement.ToAim(false);
        Manager.Flaregun.gameObject.SetActive(false);
    }
}
