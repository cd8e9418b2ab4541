/*
 * Provides the world bounds of its first child's MeshRenderer. TileManager uses these bounds to
 * place each new tile against the previous one.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
	private MeshRenderer _renderer;
	private GameObject _floor;

	public Bounds TileBounds { get { return Renderer.bounds; } }
	private MeshRenderer Renderer { get { if (!_renderer) _renderer = Floor.GetComponent<MeshRenderer>(); return _renderer; } }
	private GameObject Floor { get { if (!_floor) _floor = transform.GetChild(0).gameObject; return _floor; } }
}
