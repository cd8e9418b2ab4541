/*
 * Climbing mode on a wall: on enable it switches movement to climbing and starts a roof climb at
 * once if nothing is above. Each frame it limits input to directions where the wall goes on,
 * starts a roof climb when moving up past the top, and handles jumping off and rope shots. A roof
 * climb disables the main collider and ignores all further input until the activity is replaced.
 */
using UnityEngine;
using CnControls;

public class ClimbActivity : ActivityBase
{
    private ClimbDetector _detector;
    private ClimbDetector Detector
    {
        get
        {
            if (!_detector)
            {
                _detector = GetComponentInChildren<ClimbDetector>();
            }
            return _detector;
        }
    }

    private RagdollController _ragdoll;
    private RagdollController Ragdoll
    {
        get
        {
            if (!_ragdoll)
            {
                _ragdoll = GetComponent<RagdollController>();
            }
            return _ragdoll;
        }
    }

    public bool IsClimbingRoof { get; private set; }

    private void OnEnable()
    {
        Movement.ToClimb(true);

        // Entering at the top edge of a wall starts the roof climb right away.
        if (!Detector.CheckClimbDirection(ClimbDirection.Up))
        {
            ClimbRoof();
        }
    }

    protected override void OnInput(float h, float v)
    {
        // During a roof climb even the animator axes stop being updated, since base.OnInput is not
        // reached.
        if (IsClimbingRoof)
        {
            return;
        }
        if (v > 0f && !Detector.CheckClimbDirection(ClimbDirection.Up))
        {
            ClimbRoof();
            return;
        }
        // Sideways input is zeroed where the wall ends, so the animator and movement never see a
        // move off the edge.
        if (h > 0f && !Detector.CheckClimbDirection(ClimbDirection.Right))
        {
            h = 0f;
        }
        if (h < 0f && !Detector.CheckClimbDirection(ClimbDirection.Left))
        {
            h = 0f;
        }

        base.OnInput(h, v);

        if (CnInputManager.GetButtonDown("Jump"))
        {
            Movement.JumpOffClimb();
        }
        if (CnInputManager.GetButtonDown("Web"))
        {
            Rope.InitiateRopeShot();
        }
    }

    private void ClimbRoof()
    {
        // ActivityManager reads this flag to keep the climb going while the detector reports
        // nothing ahead.
        IsClimbingRoof = true;
        Anim.ClimbRoof();
        Ragdoll.MainColl.enabled = false;
    }

    private void OnDisable()
    {
        // The collider is re-enabled even if no roof climb happened, so leaving the activity
        // always restores it.
        Ragdoll.MainColl.enabled = true;
        Movement.ToClimb(false);
    }
}
