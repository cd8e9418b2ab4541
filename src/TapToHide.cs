/*
 * Hides its own GameObject when a pointer presses on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapToHide : MonoBehaviour, IPointerDownHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		gameObject.SetActive(false);
	}
}
