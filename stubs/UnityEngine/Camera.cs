// Stand-in for Unity's UnityEngine.Camera (engine stand-in): no rendering; projects points with its transform, field of view and aspect.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float? m_aspect;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;

        // Width over height of the screen (or of the target texture) until the game sets it.
        public float aspect
        {
            get
            {
                if (m_aspect.HasValue) return m_aspect.Value;
                if (targetTexture != null && targetTexture.height > 0) return targetTexture.width / (float)targetTexture.height;
                return Screen.width / (float)Screen.height;
            }
            set => m_aspect = value;
        }

        // The first active camera tagged MainCamera; with no scene files to tag one, the first active camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    first ??= c;
                }
                return first;
            }
        }

        private Vector3 ToCameraSpace(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        private Vector2 HalfView()
        {
            float h = orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToCameraSpace(position);
            Vector2 half = HalfView();
            float div = orthographic || MathF.Abs(p.z) < 1e-6f ? 1f : p.z;
            return new Vector3(0.5f + p.x / div / (2f * half.x), 0.5f + p.y / div / (2f * half.y), p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView();
            float scale = orthographic ? 1f : position.z;
            var local = new Vector3((position.x - 0.5f) * 2f * half.x * scale, (position.y - 0.5f) * 2f * half.y * scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        public Ray ScreenPointToRay(Vector3 position)
        {
            var vp = new Vector3(position.x / Screen.width, position.y / Screen.height, 1f);
            if (orthographic)
            {
                Vector3 origin = ViewportToWorldPoint(new Vector3(vp.x, vp.y, 0f));
                return new Ray(origin, transform.rotation * Vector3.forward);
            }
            return new Ray(transform.position, ViewportToWorldPoint(vp) - transform.position);
        }
    }
}
