/*
 * Spins this object each frame by rotVector degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public Vector3 rotVector;

	private Transform _trns;

	void Awake()
	{
		_trns = transform;
	}

	void Update()
	{
		_trns.Rotate(rotVector * Time.deltaTime);
	}
}
