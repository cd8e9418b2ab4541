/*
 * Each physics step casts a cone of rays from the camera, keeps hits on objects carrying the aim
 * tag, and treats the nearest one as the target. A change of target goes through NewTarget, which
 * unmarks the old target, stops its countdown and starts LockTarget on the new one. Once the
 * countdown ends, setting the lock flag raises OnTargetLocked with the target, and clearing the
 * flag raises it with null. The current target is kept while any ray still hits it, even if
 * another tagged object is nearer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class Aim : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Handlers get the locked target, or null when a lock is released.
    /// </summary>
    public delegate void AimEvent(AimTarget target);
    public event AimEvent OnTargetLocked;

    bool _isLocked;

    [SerializeField]
    float _timeToLockTarget = 3;
    [SerializeField]
    float _aimDistance = 100;

    [SerializeField]
    int _aimRayDensity = 4;
    [SerializeField]
    float _maxAimDeviationDeg = 5;
    [SerializeField]
    int _raysOnDeviationStep = 8;


    [SerializeField]
    string _aimTag = "AimTarget";

    Transform _camTrns;

    AimTarget _lastTarget;
    #endregion

    #region Properties

    /// <summary>
    /// Every assignment raises the event if it has subscribers: true passes the current _lastTarget
    /// and false passes null.
    /// </summary>
    bool IsTargetLocked
    {
        get { return _isLocked; }
        set
        {
            _isLocked = value;

            if (OnTargetLocked == null)
                return;

            OnTargetLocked(value ? _lastTarget : null);
        }
    }


    /// <summary>
    /// Fetched from Linker on first use, and again if the cached camera has been destroyed.
    /// </summary>
    Transform CamTrns
    {
        get
        {
            if (!_camTrns)
                _camTrns = Linker.CameraTransform;

            return _camTrns;
        }
    }
    #endregion



    void FixedUpdate()
    {
        //Get aim rays directions
        List<Vector3> aimRaysList = new List<Vector3>();

        // With the defaults (5 degrees, density 4) the rings sit at 1.25, 2.5, 3.75 and 5 degrees
        // from forward, and 360 / 8 gives a 45-degree spin step, for 1 + 4 * 8 = 33 rays.
        float ringStepDeg = _maxAimDeviationDeg / _aimRayDensity;
        float spinStepDeg = 360f / _raysOnDeviationStep;
        Vector3 camForward = CamTrns.forward;


        aimRaysList.Add(camForward);

        for (int i = 1; i < _aimRayDensity + 1; i++)
        {
            float angleDeg = i * ringStepDeg;
            float angleRad = angleDeg * Mathf.Deg2Rad;

            // Tilts forward toward the camera's right by the ring angle; a magnitude delta of 0
            // keeps the vector's length.
            Vector3 rayForward = Vector3.RotateTowards(CamTrns.forward, CamTrns.right, angleRad, 0);

            for (int k = 0; k < _raysOnDeviationStep; k++)
            {
                // Each ring is turned by an extra spinStep / density * i, so the rings are
                // staggered: with the defaults ring 1 starts at 11.25 degrees and ring 2 at 22.5.
                float spinAngle = spinStepDeg / _aimRayDensity * i + spinStepDeg * k;
                Vector3 ray = Quaternion.AngleAxis(spinAngle, camForward) * rayForward;

                aimRaysList.Add(ray);
            }
            
        }


        //Get raycast hits from aim rays
        List<RaycastHit> hits = new List<RaycastHit>();

        foreach (var dir in aimRaysList)
        {
            RaycastHit hit = new RaycastHit();
            // A miss leaves hit at its default with no transform, which the next check skips.
            Physics.Raycast(CamTrns.position, dir, out hit, _aimDistance);

            if (!hit.transform)
                continue;

            if (!hit.transform.CompareTag(_aimTag))
                continue;

            hits.Add(hit);
        }


        // A target is already held, so the choice is keep it, drop it or switch.
        if(_lastTarget)
        {
            // Nothing tagged is in the cone any more, so the held target is released.
            if(!hits.Any())
            {
                NewTarget(null);
                return;
            }

            // Any ray still on the held target keeps it and lets its countdown run.
            if (hits.Any(r => r.transform == _lastTarget.transform))
                return;

            //Get nearest object
            Transform objTrns = null;
            // Start above the ray length so the first hit always counts as nearer, because hits
            // are limited to _aimDistance.
            float minDistance = _aimDistance + 1;
            foreach (var raycastHit in hits)
            {
                if (raycastHit.distance < minDistance)
                {
                    minDistance = raycastHit.distance;
                    objTrns = raycastHit.transform;
                }
            }

            if (!objTrns)
            {
                Debug.Log("No nearest target");
                return;
            }


            // If the tagged object has no AimTarget, target is null and NewTarget just clears the
            // current one.
            AimTarget target = objTrns.GetComponent<AimTarget>();
            NewTarget(target);
        }
        else
        {
            // No target is held and nothing is hit, so there is nothing to start.
            if (!hits.Any())
                return;

            //Get nearest object
            Transform objTrns = null;
            float minDistance = _aimDistance + 1;
            foreach (var raycastHit in hits)
            {
                if (raycastHit.distance < minDistance)
                {
                    minDistance = raycastHit.distance;
                    objTrns = raycastHit.transform;
                }
            }

            if (!objTrns)
            {
                Debug.Log("No nearest target");
                return;
            }


            AimTarget target = objTrns.GetComponent<AimTarget>();
            NewTarget(target);
        }
    }

    /// <summary>
    /// The old target is unlocked while _lastTarget still points at it, so the unlock event fires
    /// first and only then is the field replaced.
    /// </summary>
    void NewTarget(AimTarget target)
    {
        if(_lastTarget)
        {
            if (IsTargetLocked)
                IsTargetLocked = false;

            _lastTarget.StartLock(false);
            // This stops every coroutine on the component, and only LockTarget coroutines are
            // started here, so the old countdown cannot finish and lock a stale target.
            StopAllCoroutines();
        }

        _lastTarget = target;

        //Target to null
        if (!target)
            return;

        //New target start lock
        StartCoroutine(LockTarget(target));

    }


    /// <summary>
    /// Counts down in frame time, one step per frame at the end of the frame, and marks the target
    /// as locking while it runs.
    /// </summary>
    IEnumerator LockTarget(AimTarget target)
    {
        target.StartLock(true);

        float timer = _timeToLockTarget;

        while(timer > 0)
        {
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        
        // A target destroyed during the countdown is never locked.
        if (!target)
            yield break;

        // _lastTarget equals target at this point, because switching targets would have stopped
        // this coroutine.
        IsTargetLocked = true;
        target.OnLocked();
    }


}
