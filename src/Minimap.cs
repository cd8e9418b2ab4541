/*
 * Maps world positions onto a scrolling minimap image: each frame it places and rotates every
 * registered item's marker, then shifts the image opposite the player so the player stays at the
 * mask's centre. Markers outside the circular mask get a copy on the mask edge as an indicator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Minimap : MonoBehaviour
{
    public static Minimap Instance;

    [SerializeField]
    private MeshRenderer _worldMesh;

    public RectTransform MapImageRect;

    [SerializeField]
    private RectTransform _maskRect;

    private float _mapWidth, _mapHeight;
    private float _worldWidth, _worldHeight;

    private ActivityManager _charManager;
    private ActivityManager CharManager
    {
        get
        {
            if (!_charManager)
            {
                _charManager = Linker.PlayerTransform.GetComponent<ActivityManager>();
            }

            return _charManager;
        }
    }

    List<MapItem> _regItems = new List<MapItem>();

    private void Awake()
    {
        Instance = this;

        _mapWidth = MapImageRect.rect.width;
        _mapHeight = MapImageRect.rect.height;

        // The mesh's z extent serves as map width and its x extent as map height, matching the
        // axis swap in CalculateRelativePosition.
        _worldWidth = _worldMesh.bounds.size.z;
        _worldHeight = _worldMesh.bounds.size.x;
    }

    public void RegisterMapItem(MapItem item)
    {
        // Duplicate registrations and removals of unknown items are ignored.
        if (_regItems.Contains(item))
        {
            return;
        }

        _regItems.Add(item);
    }

    public void UnregisterMapItem(MapItem item)
    {
        if (!_regItems.Contains(item))
        {
            return;
        }

        _regItems.Remove(item);
    }

    private void Update()
    {
        SetPointersOnUpdate();

        // Markers are placed before the image moves, so visibility is judged against the previous
        // frame's image offset.
        Vector2 playerPosition = CalculateRelativePosition(Linker.PlayerTransform.position);

        SetUiItemPosition(MapImageRect, -playerPosition);
    }

    private void SetPointersOnUpdate()
    {
        foreach (var mItem in _regItems)
        {
            Vector2 itemPosition = CalculateRelativePosition(mItem.PhysicalTrns.position);

            SetUiItemPosition(mItem.UiTrns, itemPosition);
            SetUiItemRotation(mItem.UiTrns, mItem.PhysicalTrns);

            CheckItemVisibility(mItem);
        }
    }

    private Vector2 CalculateRelativePosition(Vector3 globalPosition)
    {
        Vector3 worldRelativePosition = globalPosition - _worldMesh.transform.position;

        // Gives fractions of the mesh size: with width 100 and an item 25 units along +z from the
        // mesh centre, imageX is -0.25, which SetUiItemPosition turns into -100 on a 400-wide
        // image.
        float imageX = -worldRelativePosition.z / _worldWidth;
        float imageY = worldRelativePosition.x / _worldHeight;

        return new Vector2(imageX, imageY);
    }

    private void CheckItemVisibility(MapItem item)
    {
        RectTransform mapItemTrns = item.UiTrns;

        if (IsVisible(mapItemTrns))
        {
            // A visible marker needs no indicator, so any existing one is destroyed.
            if (item.UiIndicator)
            {
                Destroy(item.UiIndicator.gameObject);
            }

            return;
        }

        if (item.UiIndicator)
        {
            item.UiIndicator.anchoredPosition = GetPositionOnCircle(item.UiTrns);

            return;
        }

        Vector2 position = GetPositionOnCircle(item.UiTrns);
        // The indicator is a clone of the marker, so it shows the same sprite.
        item.UiIndicator = Instantiate(item.UiTrns.gameObject).GetComponent<RectTransform>();
        item.UiIndicator.SetParent(MapImageRect);
        item.UiIndicator.anchoredPosition = position;
    }

    private void SetUiItemPosition(RectTransform item, Vector2 relativePosition)
    {
        item.anchoredPosition = new Vector2(relativePosition.x * _mapWidth, relativePosition.y * _mapHeight);
    }

    private void SetUiItemRotation(RectTransform mapItem, Transform gameItem)
    {
        float angle = gameItem.eulerAngles.y;

        // An object whose up axis points down gets 180 added: yaw 30 upright gives z 60, and
        // flipped gives -120.
        if (gameItem.up.y < 0f)
        {
            angle += 180f;
        }

        Vector3 newRotation = mapItem.eulerAngles;
        newRotation.z = 90f - angle;
        mapItem.rotation = Quaternion.Euler(newRotation);
    }

    private bool IsVisible(RectTransform item)
    {
        Vector2 itemPosition = item.anchoredPosition;
        // The negated image offset is the map point under the mask centre.
        Vector2 mapPosition = -MapImageRect.anchoredPosition;
        float maskRadius = (_maskRect.rect.height / 2f);

        float sqrDistance = Mathf.Pow(mapPosition.x - itemPosition.x, 2f) + Mathf.Pow(mapPosition.y - itemPosition.y, 2f);

        // Comparing squared distances avoids a square root, and a mask 200 high gives radius 100.
        return (sqrDistance < Mathf.Pow(maskRadius, 2f));
    }

    private Vector2 GetPositionOnCircle(RectTransform item)
    {
        Vector2 itemPosition = item.anchoredPosition;
        Vector2 mapPosition = -MapImageRect.anchoredPosition;
        float maskRadius = (_maskRect.rect.height / 2f);

        Vector2 finalVector = (itemPosition - mapPosition).normalized;

        // Places the indicator at 90% of the radius toward the item, so radius 100 puts it 90
        // units from the centre.
        return mapPosition + finalVector * maskRadius * 0.9f;
    }

    public MapItem[] GetMapItems()
    {
        return _regItems.ToArray();
    }
}
