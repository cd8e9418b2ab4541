/*
 * Handles movement on the ground. It reads movement input and buttons, hands off to the falling,
 * flying or rocket activities, shoots the rope and runs the charge punch. A hit with a fight-group
 * target sets _isHit and starts PerformHit. PerformHit dashes the player to the target, lands a
 * lethal hit and clears the flag; while the flag is set, Update skips all input.
 */
using System.Collections;
using CnControls;
using UnityEngine;

public class NormalActivity : ActivityBase {
    private bool _isHit;
    /// <summary>
    /// Clears pitch and roll so the body stands upright when it enters from flight or rope states.
    /// </summary>
    private void OnEnable () {
        Vector3 eulers = transform.eulerAngles;
        eulers.x = 0f;
        eulers.z = 0f;
        transform.rotation = Quaternion.Euler (eulers);
    }

    protected override void Update () {
        if (_isHit) return;
        // Input is skipped while off the ground. Only a drop longer than FallGroundDistance
        // switches to falling, so a short gap such as a jump stays in this activity.
        if (!Movement.IsGrounded) {
            var distance = Movement.GetGroundDistance ();
            if (distance > Linker.Params.FallGroundDistance) Manager.ToFall ();
            return;
        }

        base.Update ();
    }

    protected override void OnInput (float h, float v) {
        base.OnInput (h, v);
        // A dead zone of 0.1 on both axes stops movement and resets sprint.
        if (Mathf.Abs (h) > 0.1 || Mathf.Abs (v) > 0.1) {
            Movement.NormalMove (h, v);
        } else {
            Movement.Stop ();
        }

        if (CnInputManager.GetButtonDown ("RocketLauncher")) {
            Manager.ToRocketLauncher ();
            EventsManager.LogEvent("RocketButton");
        }
        if (CnInputManager.GetButtonDown ("Jump")) Movement.Jump ();

        if (CnInputManager.GetButtonDown ("Fly")) {
            Manager.ToFly ();
            EventsManager.LogEvent("FlyButton");
        }
        if (CnInputManager.GetButtonDown ("Web")) Rope.InitiateRopeShot ();
        if (CnInputManager.GetButtonDown ("Hit")) CheckTarget ();
    }

    /// <summary>
    /// Without a current fight group, or without a target from it, a plain hit animation plays and
    /// no charge happens.
    /// </summary>
    private void CheckTarget () {
        if (!Linker.CurrentFightGroup) {
            Anim.SimpleHit ();
            return;
        }

        var target = Linker.CurrentFightGroup.GetTarget ();
        if (!target) {
            Anim.SimpleHit ();
            return;
        }

        _isHit = true;
        Manager.TrailRend.enabled = true;
        StartCoroutine (PerformHit (target));

    }

    private IEnumerator PerformHit (EnemyManager target) {
        // The player cannot be damaged for the length of the charge.
        Manager.DamageCtr.SetVulnerability (false);
        Anim.SetHit (true);

        var remainDistance = Vector3.Distance (target.transform.position, transform.position);
        // Turns to the target on yaw only, keeping the existing pitch and roll.
        var rot = transform.eulerAngles;
        transform.LookAt (target.transform);
        rot.y = transform.eulerAngles.y;
        transform.eulerAngles = rot;

        float timer = 0.25f;
        // The charge runs at least 0.25 seconds even when already in range, and otherwise until
        // within PlayerMovingAccuracy of the end point; a target destroyed meanwhile ends it.
        while (target && (remainDistance > Linker.Params.PlayerMovingAccuracy || timer > 0f)) {
            // The end point is recomputed each frame, so a moving target is followed.
            var endPos = CalculateHitEndPosition (target.transform);
            remainDistance = Vector3.Distance (endPos, transform.position);
            transform.position = Vector3.MoveTowards (transform.position, endPos, Linker.Params.PlayerChargeSpeed * Time.deltaTime);
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame ();
        }

        _isHit = false;
        Manager.TrailRend.enabled = false;
        // The target is hit only after arrival, if it still exists.
        if (target) target.GetComponent<DamageController> ().OnLethalHit (transform.position);
        Anim.SetHit (false);
        Manager.DamageCtr.SetVulnerability (true);
        if (SoundManager.Instance) {
            // Random.Range with ints excludes the maximum, so one of three punch sounds is picked.
            switch (Random.Range (0, 3)) {
                case 0:
                    if (SoundManager.Instance)
                        SoundManager.Instance.PlaySound (SoundManager.SoundName.Punch1);
                    yield break;
                case 1:
                    if (SoundManager.Instance)
                        SoundManager.Instance.PlaySound (SoundManager.SoundName.Punch2);
                    yield break;
                case 2:
                    if (SoundManager.Instance)
                        SoundManager.Instance.PlaySound (SoundManager.SoundName.Punch3);
                    yield break;
            }
        }
    }

    private Vector3 CalculateHitEndPosition (Transform target) {
        // The end point lies PlayerHitDistance short of the target, on the line toward the player.
        // If the player is already that close, it is the player's own position.
        return Vector3.MoveTowards (target.position, transform.position, Linker.Params.PlayerHitDistance);
    }

    private void OnDisable () {
        // Restores vulnerability in case the activity ends during a charge, and stills the
        // animator at once.
        Manager.DamageCtr.SetVulnerability (true);
        Anim.SetSpeedInstantly (0f);
    }
}
