/*
 * Dims the tutorial screen with a cutout at a world position and points the arrow there,
 * converting the position to the layer camera's viewport for the arrow.
 */
using UnityEngine;

public static class TutorialUtil
{
	public static void DimTarget(Vector3 pos, Vector3 scale, int layer)
	{
		TutorialUI.instance.EnableCollision(false);
		TutorialUI.instance.arrow.Show(true, false);
		TutorialUI.instance.arrow.gameObject.SetActive(true);
		TutorialUI.OnDim(true, false);
		TutorialUI.OnCutout0(true, scale, pos, "Black_16by16");

		Camera layerCamera = NGUITools.FindCameraForLayer(layer);
		// pos is overwritten here, so the cutout call above must use the world position first.
		pos = layerCamera.WorldToViewportPoint(pos);
		pos.z = -10f;
		TutorialUI.SetArrowPosition(pos, true);
	}
}
