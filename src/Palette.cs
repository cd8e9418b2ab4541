/*
 * Holds a fixed table of sixteen pairs of a main and a reflection colour, and hands them out by
 * index or at random. Random picks avoid repeating an index until ClearRandomColorsList resets the
 * record, and fall back to any index once a repeat cannot be avoided.
 */
using UnityEngine;
using System.Collections.Generic;
public static class Palette
{
	static List<ReflectColor> ColorsForReflection;
	private static List<int> _randomedColors;

    static Palette()
    {
		ColorsForReflection = new List<ReflectColor> ();
		// _randomedColors holds the indexes RndColor has returned since the last clear.
		_randomedColors = new List<int> ();

		ColorsForReflection.Add(new ReflectColor(new Color(99/255f,99/255f,99/255f), new Color(69/255f,69/255f,69/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(28/255f,99/255f,0/255f), new Color(0/255f,69/255f,69/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(7/255f,88/255f,88/255f), new Color(14/255f,161/255f,161/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(24/255f,56/255f,0/255f), new Color(1f,1,1)));
		ColorsForReflection.Add(new ReflectColor(new Color(44/255f,163/255f,163/255f), new Color(75/255f,31/255f,31/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(0/255f,0/255f,0/255f), new Color(43/255f,43/255f,43/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(0/255f,0/255f,0/255f), new Color(1f,1,1)));
		ColorsForReflection.Add(new ReflectColor(new Color(1f,0,0), new Color(109/255f,84/255f,87/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(0/255f,0/255f,1), new Color(118/255f,118/255f,118/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(0/255f, 1, 0/255f), new Color(118/255f, 118/255f, 118/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(0/255f,0/255f,0/255f), new Color(118/255f,118/255f,118/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(0/255f,104/255f,173/255f), new Color(118/255f,118/255f,118/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(68/255f,114/255f,41/255f), new Color(118/255f,118/255f,118/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(120/255f,206/255f,70/255f), new Color(118/255f,118/255f,118/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(31/255f,12/255f,64/255f), new Color(118/255f,118/255f,118/255f)));
		ColorsForReflection.Add(new ReflectColor(new Color(109/255f,25/255f,0/255f), new Color(118/255f,118/255f,118/255f)));   

    }
	public static ReflectColor GetRandomReflectColor()
	{
		return ColorsForReflection[RndColor()];
	}
	public static ReflectColor GetColorByIndex(int index)
	{
		// Out-of-range indexes fall back to the first pair, so -1 and 16 both return entry 0.
		if (index < 0 || index >= ColorsForReflection.Count)
			index = 0;

		return ColorsForReflection[index];
	}
	public static void ClearRandomColorsList()
	{
		_randomedColors.Clear ();
	}

	/// <summary>
	/// Tries up to 20 random indexes for one not yet given out, and records it when found. If all
	/// 20 land on used indexes, which is certain once all sixteen are used, it returns a random
	/// index without recording it.
	/// </summary>
	private static int RndColor()
	{ 
		int Attempts = 20;
		for (int i = 0; i < Attempts; i++) {
			int color = Random.Range (0, ColorsForReflection.Count);
			if (_randomedColors.Contains (color))
				continue;
			_randomedColors.Add (color);
			return color;
		}

		return Random.Range (0, ColorsForReflection.Count);
	}

}
/// <summary>
/// An immutable pair of a main colour and its reflection colour; both fields are readonly.
/// </summary>
public class ReflectColor
{
	public readonly Color MainColor;
	public readonly Color ReflectionColor;
	public ReflectColor(Color main, Color reflection)
	{
		MainColor = main;
		ReflectionColor = reflection;
	}
}
