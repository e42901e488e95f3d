/*
 * Extension whose recursion visits the parent before each child, depth-first, down the whole
 * subtree.
 */
using UnityEngine;

public static class TransformExtentions
{
	// 자신과 모든 자식의 레이어를 바꾼다.
	public static void LayerChildren(this Transform transform, int layer)
	{
		transform.gameObject.layer = layer;
		for (int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).LayerChildren(layer);
		}
	}
}
