using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lays a row of floor tiles under the holder, reached as a singleton from the shop. Each new tile
/// is centred half a width past the previous tile's right edge.
/// </summary>
public class TileManager : MonoBehaviour
{
	public static TileManager Instance;

	[SerializeField]
	private Transform _tileHolder;
	[SerializeField]
	private GameObject _tilePrefab;
	[SerializeField]
	private float _tileWidth = 10f;

	private List<Tile> _tiles = new List<Tile>();

	public Vector3 HolderPosition { get { return _tileHolder.position; } }

	void Awake()
	{
		Instance = this;
	}

	public void Fill(float lastObjectPosX)
	{
		float distance = Mathf.Abs(HolderPosition.x - lastObjectPosX);
		// Two spare tiles are added. For example, holder x=0, last object x=25 and width 10 give
		// ceil(2.5)+2 = 5 tiles.
		int amount = Mathf.CeilToInt(distance / _tileWidth) + 2;
		for (int i = 0; i < amount; i++)
		{
			AddTile();
		}
	}

	private void AddTile()
	{
		// Tiles chain by the previous tile's real bounds, not by _tileWidth.
		GameObject tileObject = Instantiate(_tilePrefab, new Vector3(GetLastTileEdge() + (_tileWidth / 2), HolderPosition.y, HolderPosition.z), Quaternion.identity);
		tileObject.transform.SetParent(_tileHolder, true);
		_tiles.Add(tileObject.GetComponent<Tile>());
	}

	public void Clear()
	{
		foreach (var tile in _tiles)
		{
			Destroy(tile.gameObject);
		}
		_tiles.Clear();
	}

	public float GetLastTileEdge()
	{
		// With no tiles, the first one is centred half a width left of the holder.
		if (!_tiles.Any()) return HolderPosition.x - _tileWidth;
		return _tiles.Last().TileBounds.max.x;
	}
}
