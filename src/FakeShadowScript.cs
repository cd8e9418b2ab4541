/*
 * Hides its renderer when the object is rolled away from upright or sits too far above the ground,
 * and shows it again once it is level and close.
 */
using UnityEngine;
public class FakeShadowScript : MonoBehaviour
{
    const float MaxRotationLow = 10f;
    const float MaxRotationHigh = 350F;
    const float MaxY = 0.2F;

    Transform _trns;
    Renderer _rend;

    private bool _disabled;
    void Awake()
    {
        _trns = this.transform;
        _rend = this.GetComponent<Renderer>();
    }
    void Update()
    {
        float y = float.PositiveInfinity;
        RaycastHit hit;
        Physics.Raycast(this._trns.position, -Vector3.up, out hit);

        if (hit.collider)
        {
            y = hit.distance;
        }
        var angles = _trns.eulerAngles;
        // eulerAngles.z runs from 0 to 360, so a value above 10 and below 350 means a tilt of more
        // than 10 degrees either way. A missed raycast leaves y infinite, which hides the
        // renderer. A value exactly on a bound matches neither branch, so the renderer keeps its
        // state.
        if ((Mathf.Abs(angles.z) > MaxRotationLow && Mathf.Abs(angles.z) < MaxRotationHigh) || y > MaxY)
        {
            if (!_disabled)
            {
                _disabled = true;
                _rend.enabled = false;
            }
        }
        else if ((Mathf.Abs(angles.z) < MaxRotationLow || Mathf.Abs(angles.z) > MaxRotationHigh) && y < MaxY)
        {
            if (_disabled)
            {
                _disabled = false;
                _rend.enabled = true;
            }

        }
    }

}
