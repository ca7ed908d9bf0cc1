/*
 * Static helpers: an in-place list shuffle, thousands grouping of an integer string, and a layer
 * set over a whole transform tree.
 */
using UnityEngine;
using System.Collections.Generic;

public static class StringHelper
{
	//Fisher-Yates, in place
	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; --i)
		{
			// The int overload of Random.Range excludes its max, so j covers 0..i inclusive.
			int j = Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	//"1234567" -> "1,234,567"
	public static string FormatMoney(string money)
	{
		return long.Parse(money).ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static void SetLayerRecursive(this Transform tr, int layer)
	{
		tr.gameObject.layer = layer;
		for (int i = 0; i < tr.childCount; ++i)
		{
			tr.GetChild(i).SetLayerRecursive(layer);
		}
	}
}
