/*
 * Shop display object: a child Canvas frame and the Animator's "Focused" bool are toggled together
 * when the item gains or loses focus. GetWidth reports its size for spacing.
 */
using UnityEngine;

public class ShopSceneObject : MonoBehaviour
{
	private GameObject _canvas;
	private Animator _anim;
	
	private GameObject FrameCanvas { get { if (!_canvas) _canvas = GetComponentInChildren<Canvas>().gameObject; return _canvas; } }
	private Animator Anim { get { if (!_anim) _anim = GetComponent<Animator>(); return _anim; } }

	void OnEnable()
	{
		// Every object starts unframed; only OnFocused(true) shows the frame.
		FrameCanvas.SetActive(false);
	}

	public void OnFocused(bool focused)
	{
		FrameCanvas.SetActive(focused);
		Anim.SetBool("Focused", focused);
	}

	public virtual float GetWidth()
	{
		// Width is the world-space x extent of the first child SkinnedMeshRenderer.
		var renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		return renderer.bounds.size.x;
	}
}
