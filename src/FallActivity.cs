/*
 * Falling mode: on enable it plays the fall animation and the air sound, and each frame it steers
 * the fall and allows a rope shot onto the climb layer. When the ground is within 2 units it plays
 * the landing, switches back to NormalActivity and stops further updates; disabling stops the air
 * sound.
 */
using UnityEngine;
using CnControls;

public class FallActivity : ActivityBase
{
    private bool _landing = false;

    private void OnEnable()
    {
        Anim.Fall();

        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Air);
        }
    }

    protected override void Update()
    {
        // After landing this component lives until the end of the frame, and the flag keeps it
        // from landing again or reading input.
        if (_landing)
        {
            return;
        }

        float groundDistance = Movement.GetGroundDistance();
        // Landing starts 2 units above the ground so the animation has time to play before
        // contact.
        if (groundDistance < 2f)
        {
            Landing();
        }

        // The current frame's input is still handled after landing is triggered.
        base.Update();
    }

    protected override void OnInput(float h, float v)
    {
        base.OnInput(h, v);
        Movement.FallMove(h, v);

        if (CnInputManager.GetButtonDown("Web"))
        {
            // A rope shot is allowed only at the climb layer; a shot at nothing does nothing.
            var target = Rope.GetAimInfo().transform;
            if (!target || target.gameObject.layer != Linker.Params.ClimbLayerIndex)
            {
                return;
            }
            Rope.InitiateRopeShot();
        }
    }

    private void Landing()
    {
        _landing = true;
        Anim.Landing();
        Manager.ToNormal();

        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Landing);
        }
    }

    private void OnDisable()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.StopSound(SoundManager.SoundName.Air);
        }
    }
}
