/*
 * Computes a draggable panel's content bounds from only those child widgets whose calculatebound
 * flag is set, so excluded widgets don't widen the area. For each widget, the bounds getter works
 * out its four corners in widget space, moves them into world space and then into the panel's
 * local space, and keeps the running min and max. The result is cached in mBounds behind the
 * mCalculatedBounds flag.
 */
using UnityEngine;

/// <summary>
///  제한 Bound 표시 Panel
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Draggable Panel Bound")]
public class UIDraggablePanelBound : UIDraggablePanel
{
	public override Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				// The flag is set before computing, so the zero bounds returned on the early exits
				// are cached too.
				mCalculatedBounds = true;
				var trans = mTrans;
				var myTrans = mTrans;
				var widgets = myTrans.GetComponentsInChildren<UIWidget>(includeInactive);

				if (widgets.Length == 0)
					return mBounds = new Bounds(Vector3.zero, Vector3.zero);

				var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
				var worldToPanel = trans.worldToLocalMatrix;
				var isSet = false;
				
				for (int i = 0, imax = widgets.Length; i < imax; ++i)
				{
					// <-- changed code
					UIWidget w = widgets[i];
					if (!w.calculatebound)
						continue;                  
					// --> changed code end
					
					Vector2 size = w.relativeSize;
					Vector2 pv = w.pivotOffset;
					Transform t = w.cachedTransform;

					// The corners are placed from the pivot. For example, size 100x40 with
					// pivotOffset (-0.5, 0.5) gives x0 = 0 and y0 = 0, with corners at ±50, ±20
					// around the widget origin.
					float x0 = (pv.x + 0.5f) * size.x;
					float y0 = (pv.y - 0.5f) * size.y;
					size *= 0.5f;

					// Bottom-left
					Vector3 v = new Vector3(x0 - size.x, y0 - size.y, 0f);
					v = t.TransformPoint(v);
					v = worldToPanel.MultiplyPoint3x4(v);
					vMax = Vector3.Max(v, vMax);
					vMin = Vector3.Min(v, vMin);

					// Top-left
					v = new Vector3(x0 - size.x, y0 + size.y);
					v = t.TransformPoint(v);
					v = worldToPanel.MultiplyPoint3x4(v);
					vMax = Vector3.Max(v, vMax);
					vMin = Vector3.Min(v, vMin);

					// Bottom-right
					v = new Vector3(x0 + size.x, y0 - size.y);
					v = t.TransformPoint(v);
					v = worldToPanel.MultiplyPoint3x4(v);
					vMax = Vector3.Max(v, vMax);
					vMin = Vector3.Min(v, vMin);

					// Top-right
					v = new Vector3(x0 + size.x, y0 + size.y);
					v = t.TransformPoint(v);
					v = worldToPanel.MultiplyPoint3x4(v);
					vMax = Vector3.Max(v, vMax);
					vMin = Vector3.Min(v, vMin);

					isSet = true;
				}

				// no widget in scene
				if (!isSet)
					return mBounds = new Bounds(Vector3.zero, Vector3.zero);

				// A zero-size box at vMin, grown by Encapsulate to vMax, spans exactly the
				// collected corners. The isSet check above keeps the untouched
				// float.MaxValue/MinValue starting values out of this box when every widget was
				// skipped.
				Bounds b = new Bounds(vMin, Vector3.zero);
				b.Encapsulate(vMax);
				mBounds = b;
			}
			return mBounds;
		}
	}
}
