/*
 * Keeps a quad turned toward the camera while spinning it about its facing axis.
 */
using UnityEngine;
public class LightQuad : MonoBehaviour
{
    [SerializeField]
    private float _rotationSpeed;

    private Transform _trns;
	void Awake ()
    {
        _trns = this.transform;
	}
	void Update ()
    {
        // LookAt resets roll, so the old roll is read first and then advanced.
        var previousRoll = _trns.eulerAngles.z;
        _trns.LookAt(Linker.CameraTransform);
        var angles = _trns.eulerAngles;
        angles.z = previousRoll + _rotationSpeed * Time.deltaTime;
        angles.y += 180;
        _trns.eulerAngles = angles;
	}
}
