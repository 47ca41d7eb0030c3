// Stand-in for the engine (Unity): Camera, an orthographic view along +z, and CameraClearFlags.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A camera looking along +z from its transform. Points map through an orthographic projection:
    /// the view is 2 * orthographicSize high and aspect times that wide, centred on the camera, over the
    /// 1920x1080 screen. It draws nothing.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Every camera attached to an object, in the order they were added.
        /// </summary>
        internal static readonly List<Camera> registered = new List<Camera>();

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; }

        public RenderTexture targetTexture { get; set; }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// The first enabled camera on an active, live object tagged "MainCamera"; null if none.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in registered)
                {
                    if (!camera.destroyed && camera.enabledValue && camera.gameObject.IsLive
                        && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Screen pixels (z = distance in front of the camera) to a world point.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorld(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        /// <summary>
        /// Viewport fractions (0..1 across the view; z = distance in front of the camera) to a world point.
        /// </summary>
        private Vector3 ViewportToWorld(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            var local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>
        /// A world point to viewport fractions; z is its distance in front of the camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3((local.x / halfWidth + 1f) * 0.5f, (local.y / halfHeight + 1f) * 0.5f, local.z);
        }

        /// <summary>
        /// A world point to screen pixels; z is its distance in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }
    }

    public enum CameraClearFlags
    {
        Skybox,
        SolidColor,
        Depth,
        Nothing
    }
}
