/*
 * Turns per-frame horizontal input into ScrollShop calls. The editor reads the keyboard axis and
 * devices read a drag of the first touch.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopScroll : MonoBehaviour
{
	[SerializeField]
	private float _touchSense;

	// Update is called once per frame
	void Update()
	{
		float diff = 0f;
		if (Application.isEditor)
		{
			diff = Input.GetAxisRaw("Horizontal");
			// Dead zone, so small axis values below 0.05 send nothing.
			if (Mathf.Abs(diff) < 0.05f) return;
		}
		else
		{
			var touches = Input.touches;
			if (touches.Length <= 0) return;
			var touch = touches[0];
			if (touch.phase != TouchPhase.Moved) return;
			if (Mathf.Abs(touch.deltaPosition.x) < _touchSense) return;
			// Negated so dragging left scrolls the shop to the right. Drags under _touchSense
			// pixels are ignored.
			diff = -touch.deltaPosition.x;
		}
		ShopSceneManager.Instance.ScrollShop(diff);

	}



}
