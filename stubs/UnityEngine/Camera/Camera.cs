// Stand-in for UnityEngine.Camera (Unity engine): perspective and orthographic projections computed
// from the camera's transform (looking along transform.forward) and the Screen size; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float fieldOfViewValue = 60f;

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get => fieldOfViewValue;
            set => fieldOfViewValue = Math.Clamp(value, 1e-5f, 179f);
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        /// <summary>
        /// Always derived from the Screen size here and read-only, unlike Unity, where aspect can
        /// also be set on the camera.
        /// </summary>
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>First enabled camera on an active object tagged MainCamera, else the first one.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Engine.ActiveComponents<Camera>())
                {
                    if (c == null || !c.enabled)
                    {
                        continue;
                    }
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                    // When no enabled camera is tagged MainCamera, this stub falls back to the
                    // first enabled camera it finds, unlike Unity, which returns null in that
                    // case.
                    first ??= c;
                }
                return first;
            }
        }

        /// <summary>Half width and height of the view: at distance 1 (perspective) or in units (orthographic).</summary>
        private void HalfExtents(out float hx, out float hy)
        {
            hy = orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
            hx = hy * aspect;
        }

        private Vector3 ToCameraSpace(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        private Vector3 FromCameraSpace(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }

        /// <summary>x, y in 0..1 across the view; z is the distance along the camera's forward.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCameraSpace(position);
            HalfExtents(out float hx, out float hy);
            float s = 1f;
            if (!orthographic)
            {
                s = MathF.Abs(c.z) < 1e-6f ? 1e-6f : c.z;
            }
            return new Vector3(0.5f + 0.5f * c.x / (s * hx), 0.5f + 0.5f * c.y / (s * hy), c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            HalfExtents(out float hx, out float hy);
            float s = orthographic ? 1f : position.z;
            float x = (position.x - 0.5f) * 2f * hx * s;
            float y = (position.y - 0.5f) * 2f * hy * s;
            return FromCameraSpace(new Vector3(x, y, position.z));
        }

        /// <summary>A ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            HalfExtents(out float hx, out float hy);
            float x = (position.x - 0.5f) * 2f * hx;
            float y = (position.y - 0.5f) * 2f * hy;
            if (orthographic)
            {
                return new Ray(FromCameraSpace(new Vector3(x, y, nearClipPlane)), transform.rotation * Vector3.forward);
            }
            Vector3 local = new Vector3(x, y, 1f);
            return new Ray(FromCameraSpace(local * nearClipPlane), transform.rotation * local.normalized);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
