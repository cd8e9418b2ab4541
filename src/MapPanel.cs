/*
 * Opens the full map by cloning every registered minimap marker into its own rect at the same
 * anchored position and freezing time, while Hide destroys the clones and restores time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapPanel : PopupPanel
{
	[SerializeField]
	private RectTransform _mapRect;

	private List<GameObject> _mapObjects = new List<GameObject>();

	public override void Show()
	{
		_mapObjects.Clear();

		var mapItems = Minimap.Instance.GetMapItems();

		foreach (var mItem in mapItems)
		{
			// Each clone copies the marker's Image, so its sprite matches the minimap.
			GameObject marker = Instantiate(mItem.UiTrns.gameObject);
			RectTransform markerTrns = marker.GetComponent<RectTransform>();
			markerTrns.SetParent(_mapRect);
			markerTrns.anchoredPosition = mItem.UiTrns.anchoredPosition;

			_mapObjects.Add(marker);
		}

		base.Show();

		Time.timeScale = 0f;
	}

	public override void Hide()
	{
		foreach (var mObject in _mapObjects)
		{
			Destroy(mObject);
		}

		_mapObjects.Clear();

		Time.timeScale = 1f;
		base.Hide();
	}
}
