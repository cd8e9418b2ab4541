/*
 * Paints one material slot of a car mesh with a palette colour, either a random one at Start or
 * one chosen by index through SetColor. Both paths pick the slot, clone its material, set the main
 * and _ReflectColor colours and write the array back to the renderer.
 */
using UnityEngine;

public class CarPainterScript : MonoBehaviour
{

    public MeshRenderer MeshToBePainted;

	void Start ()
	{
	    Material[] mats = MeshToBePainted.materials;

	    // Keeps the last material whose name lacks "body"; for example ["glass", "body", "chrome"]
	    // gives index 2. If every name contains "body", the index keeps its previous value, 0 on
	    // first use.
	    for (int i = 0; i < mats.Length; i++)
	    {
            if(mats[i].name.Contains("body")) continue;

	        _matIndex = i;
	    }

	    // Clones the material so the colour goes to a new instance.
	    Material mat = new Material(mats[_matIndex]);

	    ReflectColor rColor = Palette.GetRandomReflectColor();

        mat.color = rColor.MainColor;
        mat.SetColor("_ReflectColor", rColor.ReflectionColor);

        mats[_matIndex] = mat;

	    // The materials getter returns an array copy, so it has to be assigned back for the change
	    // to show.
	    MeshToBePainted.materials = mats;
	}

    private int _matIndex;

    /// <summary>
    /// Same steps as Start, but the palette entry is chosen by index instead of at random.
    /// </summary>
    public void SetColor(int index)
    {
        Material[] mats = MeshToBePainted.materials;

        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i].name.Contains("body")) continue;

            _matIndex = i;
        }

        Material mat = new Material(mats[_matIndex]);

        ReflectColor rColor = Palette.GetColorByIndex(index);

        mat.color = rColor.MainColor;
        mat.SetColor("_ReflectColor", rColor.ReflectionColor);

        mats[_matIndex] = mat;

        MeshToBePainted.materials = mats;
    }
}
