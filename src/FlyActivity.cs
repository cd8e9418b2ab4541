/*
 * Handles flight. Entering turns on flying physics, the flight camera and the wings, and leaving
 * undoes them. Input steers through FlyMove, and the Fly button returns to normal. Flight time
 * goes to analytics each frame when that manager exists.
 */
using CnControls;
using UnityEngine;

public class FlyActivity : ActivityBase {
    private void OnEnable () {
        Movement.ToFly (true);
        Manager.FlyDevice.SetWings (true);
    }

    protected override void OnInput (float h, float v) {
        base.OnInput (h, v);
        Movement.FlyMove (h, v);
        if (CnInputManager.GetButtonDown ("Fly")) Manager.ToNormal ();
    }

    protected override void Update()
    {
        base.Update();

        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.AddFlyTime(Time.deltaTime);
        }        
    }

    private void OnDisable () {
        Movement.ToFly (false);
        Manager.FlyDevice.SetWings (false);
    }
}
