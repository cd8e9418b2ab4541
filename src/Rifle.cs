/*
 * A rifle that takes its damage and fire delay from Linker.Params. On each ready shot it starts
 * the base cooldown, places a pooled projectile at ShotOriginPoint facing the shot direction, and
 * plays the laser sound.
 */
using UnityEngine;

public class Rifle : WeaponBase
{
    private SoundPlayer3D _sound;

    private SoundPlayer3D Sound
    {
        get
        {
            if (!_sound)
            {
                _sound = GetComponent<SoundPlayer3D>();
            }

            return _sound;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // These are read on every enable, so changed parameters apply the next time the rifle is
        // enabled.
        Damage = Linker.Params.RifleShootingDamage;
        FireDelay = Linker.Params.RifleFireDelay;
    }

    public override void Shot(Vector3 shotDirection)
    {
        // Checked here as well, because the code below would otherwise spawn a shot during
        // cooldown.
        if (!IsReady) return;
        base.Shot(shotDirection);
        var shot = Linker.ShotsPool.GetObjectFromPool();
        // With an empty pool the cooldown has still started, but no projectile or sound is
        // produced.
        if (!shot)
        {
            return;
        }

        shot.GetComponent<ShotBase>().Init(ShotOriginPoint.position, Quaternion.LookRotation(shotDirection));
        Sound.PlaySound(SoundManager.SoundName.LaserRifleShot);
    }
}
