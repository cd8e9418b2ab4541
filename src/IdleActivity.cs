/*
 * Handles standing still. It clears tilt on entry and holds the player still on each input update.
 * The defuse animation plays while Action is held, and leaving stops it.
 */
using CnControls;
using UnityEngine;

public class IdleActivity : ActivityBase {
    private void OnEnable () {
        Vector3 eulers = transform.eulerAngles;
        eulers.x = 0f;
        eulers.z = 0f;
        transform.rotation = Quaternion.Euler (eulers);
    }

    protected override void OnInput (float h, float v) {
        Anim.SetAxis (0f, 0f);
        Movement.Stop ();
        if (CnInputManager.GetButtonDown ("Action")) Anim.SetDefusing (true);
        if (CnInputManager.GetButtonUp ("Action")) Anim.SetDefusing (false);
    }

    private void OnDisable () {
        Anim.SetDefusing (false);
    }
}
