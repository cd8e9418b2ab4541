/*
 * Handles the web rope: a ray from the camera, up to RopeDistance long, decides the action. A
 * near-vertical surface on the climb layer starts rope flight toward the hit point. A pull-layer
 * object is yanked toward the player, and anything else plays a miss shot along the camera ray.
 * Every outcome shows the line renderer from the rope origin to its end point for RopeShotDelay
 * seconds.
 */
using System.Collections;
using UnityEngine;

public class RopeController : MonoBehaviour
{
    [SerializeField]
    private LineRenderer _line;
    [SerializeField]
    private Transform _ropeOrigin;
    
    private ActivityManager _manager;
    private CharAnimController _anim;
    private Coroutine _ropeEnableTimer;

    private ActivityManager Manager
    {
        get
        {
            if (!_manager) _manager = GetComponent<ActivityManager>();
            return _manager;
        }
    }

    private CharAnimController Anim
    {
        get
        {
            if (!_anim) _anim = GetComponent<CharAnimController>();
            return _anim;
        }
    }

    public void InitiateRopeShot()
    {
        RaycastHit hit;
        if (!Physics.Raycast(Linker.CameraTransform.position, Linker.CameraTransform.forward, out hit,
            Linker.Params.RopeDistance))
        {
            EmptyShot();
            return;
        }

        if (hit.transform.gameObject.layer == Linker.Params.ClimbLayerIndex)
        {
            // This is the angle between the surface normal and up. A wall gives 90° and is
            // accepted, while a floor at 0° or any slope under 85° counts as a miss.
            var angle = Vector3.Angle(hit.normal, Vector3.up);
            if (angle < 85f) //not vertical
            {
                EmptyShot();
                return;
            }

            Manager.ToRopeFly(hit.point);
            if (SoundManager.Instance)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.Rope);
            return;
        }

        if (hit.transform.gameObject.layer == Linker.Params.PullLayerIndex)
        {
            transform.LookAt(hit.transform);
            var rot = transform.eulerAngles;
            rot.x = 0f;
            rot.z = 0f;
            transform.eulerAngles = rot;
            var go = hit.transform.gameObject;
            // Points from the object toward the player; y is then replaced by 0.5 without
            // renormalizing, so every pull also lifts.
            var dir = (transform.position - go.transform.position).normalized;
            dir.y = 0.5f;
            // The pull-layer object must carry an IPullable component.
            go.GetComponent<IPullable>()
                .OnPulled(dir * Linker.Params.PullForce);
            Anim.RopePull();
            RopeShot(hit.point);
            if (SoundManager.Instance)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.Rope);
            return;
        }
        
        EmptyShot();
    }

    private void EmptyShot()
    {
        // Faces the camera's yaw, so the shot animation points where the camera looks.
        transform.rotation = Quaternion.LookRotation(Linker.CameraTransform.forward);
        var rot = transform.eulerAngles;
        rot.x = 0f;
        rot.z = 0f;
        transform.eulerAngles = rot;
        Anim.RopeShot();
        // With nothing hit, the line ends at full rope range along the camera ray.
        RopeShot(Linker.CameraTransform.position + Linker.CameraTransform.forward * Linker.Params.RopeDistance);
        if (SoundManager.Instance)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Rope);
    }

    public void RopeShot(Vector3 target)
    {
        EnableLineRend(Linker.Params.RopeShotDelay);
        Shot(target);
    }

    private void Shot(Vector3 end)
    {
        _line.SetPosition(0, _ropeOrigin.position);
        _line.SetPosition(1, end);
    }

    private void EnableLineRend(float sec)
    {
        // While a timer runs, further shots only move the line ends; the line hides RopeShotDelay
        // seconds after the call that showed it.
        if (_ropeEnableTimer != null) return;
        _line.enabled = true;
        _ropeEnableTimer = StartCoroutine(EnabledTimer(sec));
    }

    private IEnumerator EnabledTimer(float time)
    {
        var timer = time;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        _line.enabled = false;
        _ropeEnableTimer = null;
    }

    /// <summary>
    /// When nothing lies within range, the returned hit has no collider, which callers can test.
    /// </summary>
    public RaycastHit GetAimInfo()
    {
        RaycastHit hit;
        Physics.Raycast(Linker.CameraTransform.position, Linker.CameraTransform.forward, out hit,
            Linker.Params.RopeDistance);
        return hit;
    }
}
