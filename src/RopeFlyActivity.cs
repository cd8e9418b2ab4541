/*
 * Handles rope flight. Init stores the anchor point and faces it, and Ready starts the travel and
 * draws the rope. Update then pulls the body toward a point 1.5 units below the anchor and redraws
 * the rope each frame. On arrival, if no climbable surface is detected for 0.5 s, it switches back
 * to normal; Jump ends it early.
 */
using CnControls;
using UnityEngine;

public class RopeFlyActivity : ActivityBase
{
    private Vector3 _target;

    private float _stuckTimer;
    private bool _isReady;
    private float _stuckTime = 0.5f;

    private void OnEnable()
    {
        Anim.SetRopeFly(true);
        if (SoundManager.Instance)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Air);
    }

    public void Init(Vector3 target)
    {
        _target = target;
        transform.LookAt(_target);
        var rot = transform.eulerAngles;
        rot.x = 0f;
        rot.z = 0f;
        transform.eulerAngles = rot;
    }

    public void Ready()
    {
        _isReady = true;
        Rope.RopeShot(_target);
    }

    protected override void Update()
    {
        // Nothing moves until Ready is called after Init.
        if (!_isReady) return;
        base.Update();
        transform.LookAt(_target - Vector3.up * 1.5f);
        transform.position = Vector3.MoveTowards(transform.position, _target - Vector3.up * 1.5f,
            Linker.Params.RopeFlySpeed * Time.deltaTime);
        Rope.RopeShot(_target);
        var distance = Vector3.Distance(transform.position, _target - Vector3.up * 1.5f);
        // Arrived: the stuck timer grows only while the detector finds no climb surface, so with a
        // surface present the activity holds position.
        if (distance < 0.0005f)
        {
            if (!Manager.Detector.GetClimbInfo().collider) _stuckTimer += Time.deltaTime;
            if (_stuckTimer < _stuckTime) return;
            Manager.SwitchActivity<NormalActivity>();
        }
        else
        {
            // Reset while still travelling, so only time spent at the anchor counts.
            _stuckTimer = 0f;
        }
    }

    protected override void OnInput(float h, float v)
    {
        base.OnInput(h, v);
        if (CnInputManager.GetButtonDown("Jump")) Manager.ToNormal();
    }

    private void OnDisable()
    {
        Anim.SetRopeFly(false);
        if (SoundManager.Instance)
            SoundManager.Instance.StopSound(SoundManager.SoundName.Air);
    }
}
