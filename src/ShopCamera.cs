/*
 * Moves a Rigidbody-driven shop camera along x. It keeps the camera between -1 and one unit past
 * the last shop object's x. Enable swaps it with the main camera.
 */
using UnityEngine;

public class ShopCamera : MonoBehaviour
{
	[SerializeField]
	private float _moveSpeed;

	private Rigidbody _rig;
	private GameObject _mainCam;

	public Rigidbody Rig { get { if (!_rig) _rig = GetComponent<Rigidbody>(); return _rig; } }
	private GameObject MainCam { get { if (!_mainCam) _mainCam = Camera.main.gameObject; return _mainCam; } }
	public float Velocity { get { return Rig.velocity.x; } }

	public void Enable(bool enable)
	{
		gameObject.SetActive(enable);
		// The main camera is always set to the opposite state, so exactly one of the two is
		// active.
		MainCam.SetActive(!enable);
	}

	public void Move(float delta)
	{
		Vector3 velocity = new Vector3(delta * _moveSpeed, 0, 0);
		// Only movement that pushes further out of bounds is zeroed. For example, with the last
		// object at x=8 and the camera at 9.5, delta>0 stops the camera but delta<0 still moves it
		// back.
		if (transform.position.x < -1f && delta < 0f) velocity = Vector3.zero;
		else if (transform.position.x > ShopSceneManager.Instance.GetLastObjectPosX() + 1f && delta > 0f) velocity = Vector3.zero;
		Rig.velocity = velocity;
	}

	void LateUpdate()
	{
		// Corrects any overshoot left after physics, for example x=-1.3 snaps to -1.
		if (transform.position.x < -1f) SetPosition(-1f);
		else if (transform.position.x > ShopSceneManager.Instance.GetLastObjectPosX()+1f) SetPosition(ShopSceneManager.Instance.GetLastObjectPosX() + 1f);
	}

	public void SetPosition(float xPos)
	{
		Vector3 position = transform.position;
		position.x = xPos;
		// Velocity is zeroed first so physics does not carry the camera past the new position.
		Rig.velocity = Vector3.zero;
		Rig.MovePosition(position);
	}
}
