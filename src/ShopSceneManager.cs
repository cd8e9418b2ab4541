/*
 * Lays out shop items as a row of 3D objects and drives a scroll state machine: Static, then
 * Scrolling on input, then Finalize when the camera slows, then back to Static. Camera velocity
 * comes from ShopCamera and input comes from ShopScroll via ScrollShop. When scrolling stops, the
 * camera glides to the nearest object ahead and focuses it. Focusing shows the item UI through
 * CaveMenu. _currentItemsSet and _shopSceneObjects are read by the same index, so their order must
 * match.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleShop;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopSceneManager : MonoBehaviour
{
	private enum ScrollState
	{
		Static,
		Scrolling,
		Finalize
	}

	public static ShopSceneManager Instance;

	[SerializeField]
	private ShopCamera _shopCam;
	[SerializeField]
	private ShopScroll _shopScroll;
	[SerializeField]
	private float _scrollVelocityTreshold;
    [SerializeField]
    private float _relativeSceneObjectsGap = 2f;

    private List<ShopItem> _currentItemsSet = new List<ShopItem>();
	private List<GameObject> _shopSceneObjects = new List<GameObject>();
	private Coroutine _scrollCoroutine;
	private ScrollState _scrollState;
	private int _focusedItemIndex = -1;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (_scrollState != ScrollState.Scrolling) return;

		// The threshold does double duty: it marks the speed below which the drag counts as over,
		// and it is the glide speed in FinalScroll.
		if (Mathf.Abs(_shopCam.Velocity) < _scrollVelocityTreshold)
		{
			_scrollState = ScrollState.Finalize;
			var target = GetNearestSceneObject(_shopCam.transform.position, true);
			// With no objects at all, the state stays Finalize until the next ScrollShop call
			// returns it to Static.
			if (!target) return;
			_scrollCoroutine = StartCoroutine(FinalScroll(target));
		}
	}

	public void ScrollShop(float deltaX)
	{
		switch (_scrollState)
		{
			case ScrollState.Static:
				_scrollState = ScrollState.Scrolling;
				UnfocusItem();
				_shopCam.Move(deltaX);
				break;
			case ScrollState.Scrolling:
				_shopCam.Move(deltaX);
				break;
			// Input during the glide cancels it and returns to Static without moving the camera;
			// the following input starts a fresh scroll.
			case ScrollState.Finalize:
				_scrollState = ScrollState.Static;
				if (_scrollCoroutine != null)
				{
					StopCoroutine(_scrollCoroutine);
				}
				UnfocusItem();
				break;
		}

	}

	private IEnumerator FinalScroll(Transform target)
	{
		Transform camTrns = _shopCam.transform;
		while (Mathf.Abs(camTrns.position.x - target.position.x) > .1f)
		{
			float xPos = camTrns.position.x;
			// Moves at the threshold speed per second toward the target. The 0.1 stop distance
			// avoids oscillating around it, and FocusShopItem then snaps the camera exactly.
			xPos += Mathf.Sign(target.position.x - xPos) * _scrollVelocityTreshold * Time.deltaTime;
			_shopCam.SetPosition(xPos);
			yield return new WaitForEndOfFrame();

		}
		_scrollState = ScrollState.Static;
		// The list index of the object doubles as the item index.
		FocusShopItem(_shopSceneObjects.IndexOf(target.gameObject));
	}

	private void FocusShopItem(int itemIndex)
	{
		_focusedItemIndex = itemIndex;
		// itemIndex must be valid in both lists; -1 or a value out of range throws.
		CaveMenu.Instance.ShowShopItemUI(_currentItemsSet[itemIndex]);
		_shopCam.SetPosition(_shopSceneObjects[itemIndex].transform.position.x);
		_shopSceneObjects[itemIndex].GetComponent<ShopSceneObject>().OnFocused(true);
	}

	private void UnfocusItem()
	{
		CaveMenu.Instance.HideShopItemUI();
		// The UI is hidden even when no item was ever focused.
		if (_focusedItemIndex < 0) return;
		_shopSceneObjects[_focusedItemIndex].GetComponent<ShopSceneObject>().OnFocused(false);
	}

	public void ShowShop<T>() where T : ShopItem
	{
		ClearShop();
		_currentItemsSet.AddRange(ShopManager.GetItemsByType<T>());
		foreach (var item in _currentItemsSet)
		{
			CreateSceneObject(item.SceneObjectPrefabName);
		}
		_shopCam.Enable(true);
		_shopScroll.gameObject.SetActive(true);
		// Floor tiles are laid from the holder to the last created object, so this needs at least
		// one object to exist.
		TileManager.Instance.Fill(_shopSceneObjects.Last().transform.position.x);
		ShopItem equipedItem = ShopManager.GetEquipedItem();
		int itemIndex = _currentItemsSet.IndexOf(equipedItem);
		// Starts with the equipped item focused. The equipped item must be in this set, otherwise
		// IndexOf returns -1.
		FocusShopItem(itemIndex);
	}

	public void CreateSceneObject(string prefabName)
	{
		if (prefabName == string.Empty)
		{
			Debug.Log("Empty prefab name.");
			return;
		}

		// Prefabs are loaded by name from the "Shop objects prefabs" Resources folder.
		Object prefab = Resources.Load("Shop objects prefabs/" + prefabName);
		GameObject obj = Instantiate(prefab) as GameObject;
		
		ShopSceneObject sceneObject = obj.GetComponent<ShopSceneObject>();

		Vector3 holderPos = TileManager.Instance.HolderPosition;
        float xPos = 0f;

        if (!_shopSceneObjects.Any())
        {
            xPos = holderPos.x;
        }
        else
        {
            // Each new object is spaced by its own width times the gap. For example, a previous
            // object at x=0 with width 1.5 and gap 2 gives x=3.
            xPos = _shopSceneObjects.Last().transform.position.x + sceneObject.GetWidth() * _relativeSceneObjectsGap;
        }
		obj.transform.position = new Vector3(xPos, holderPos.y, holderPos.z);
		// Turns objects 180 degrees around Y.
		obj.transform.rotation = Quaternion.identity * Quaternion.Euler(0, 180, 0);

		_shopSceneObjects.Add(obj);
	}

	public void ClearShop()
	{
		// Also cancels a running FinalScroll, so it cannot focus an object that is about to be
		// destroyed.
		StopAllCoroutines();
		_scrollState = ScrollState.Static;
		if (!_currentItemsSet.Any() && !_shopSceneObjects.Any()) return;
		_currentItemsSet.Clear();
		foreach (var item in _shopSceneObjects)
		{
			Destroy(item);
		}
		_shopSceneObjects.Clear();
		TileManager.Instance.Clear();
	}

	public void DisableShopCam()
	{
		_shopCam.Enable(false);
		_shopScroll.gameObject.SetActive(false);
	}

	private Transform GetNearestSceneObject(Vector3 position, bool accordingDirection)
	{
		Transform target = null;
		float closestDist = 666f;
		foreach (var item in _shopSceneObjects)
		{
			float xDist = item.transform.position.x - position.x;
			if (accordingDirection)
			{
				// When filtering by direction, objects behind the camera's motion are skipped.
				// With zero velocity, nothing is skipped. For example, a camera at x=4 moving
				// right with objects at 3 and 6 picks 6.
				if (xDist < 0 && _shopCam.Velocity > 0 || xDist > 0 && _shopCam.Velocity < 0)
				{
					continue;
				}
			}

			float absValue = Mathf.Abs(xDist);
			if (absValue < closestDist)
			{
				target = item.transform;
				closestDist = absValue;
			}
		}

		if (accordingDirection && !target)
		{
			// If nothing lies ahead, it falls back to the nearest object in either direction.
			target = GetNearestSceneObject(position, false);
		}
		return target;
	}

	public float GetLastObjectPosX()
	{
		// Returns 0 with no objects, so the camera's right bound becomes 1.
		if (!_shopSceneObjects.Any()) return 0f;
		return _shopSceneObjects.Last().transform.position.x;
	}
}
