/*
 * Base class for the player's activity components, each a mode such as climbing, aiming or
 * falling. Every frame it reads the two movement axes and hands them to OnInput, which subclasses
 * override to filter the input and act on it. The sibling components that activities drive are
 * looked up on first use and cached.
 */
using UnityEngine;
using CnControls;

public class ActivityBase : MonoBehaviour
{
    private ActivityManager _manager;
    protected ActivityManager Manager
    {
        get
        {
            // Unity's overloaded bool test treats a destroyed component as missing, so the lookup
            // also runs again if the cached one was destroyed.
            if (!_manager)
            {
                _manager = GetComponent<ActivityManager>();
            }
            return _manager;
        }
    }

    private MovementController _movement;
    protected MovementController Movement
    {
        get
        {
            if (!_movement)
            {
                _movement = GetComponent<MovementController>();
            }
            return _movement;
        }
    }

    private CharAnimController _anim;
    protected CharAnimController Anim
    {
        get
        {
            if (!_anim)
            {
                _anim = GetComponent<CharAnimController>();
            }
            return _anim;
        }
    }

    private RopeController _rope;
    protected RopeController Rope
    {
        get
        {
            if (!_rope)
            {
                _rope = GetComponent<RopeController>();
            }
            return _rope;
        }
    }

    protected virtual void Update()
    {
        float h, v;
        // Inside the editor the axes come from Unity's Input; in builds they come from
        // CnInputManager's on-screen controls.
        if (Application.isEditor)
        {
            h = Input.GetAxisRaw("Horizontal");
            v = Input.GetAxisRaw("Vertical");
        }
        else
        {
            h = CnInputManager.GetAxisRaw("Horizontal");
            v = CnInputManager.GetAxisRaw("Vertical");
        }
        OnInput(h, v);
    }

    /// <summary>
    /// Subclasses call this after filtering so the animator gets the axes they actually act on.
    /// </summary>
    protected virtual void OnInput(float h, float v)
    {
        Anim.SetAxis(h, v);
    }
}
