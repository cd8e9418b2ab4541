/*
 * Reports the configured shop type string to analytics when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTypeButton : MonoBehaviour
{
	[SerializeField]
	private string _shopType;

	public void OnClick()
	{
		// Does nothing if no analytics instance exists.
		if(AnalyticManager.Instance)
			AnalyticManager.Instance.ShopTypeSelected(_shopType);
	}
}
