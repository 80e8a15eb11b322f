// Stand-in for UnityEngine.Camera: screen/viewport/world conversions computed from its transform, orthographicSize
// (or fieldOfView when not orthographic), aspect and the Screen size. Render() draws nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to orthographic in this stub, whereas a Camera component added in Unity starts
        /// in perspective mode, with orthographic false.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int eventMask { get; set; } = -1;
        public OpaqueSortMode opaqueSortMode { get; set; }
        public RenderTexture targetTexture { get; set; }

        // Normalised viewport rectangle on the screen.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        /// <summary>
        /// Read-only here and always derived from pixelRect, with a zero-height rect giving 1.
        /// Unity's aspect also has a setter that overrides the derived ratio until ResetAspect is
        /// called.
        /// </summary>
        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        /// <summary>
        /// Empty body: nothing is drawn and targetTexture is left untouched. Unity's Render renders
        /// the camera's view at once into its target texture or the screen.
        /// </summary>
        public void Render()
        {
        }

        // Half extents of the view at the given distance in front of the camera.
        private Vector2 HalfSize(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : Math.Abs(distance) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize(local.z);
            float vx = half.x == 0f ? 0.5f : local.x / (2f * half.x) + 0.5f;
            float vy = half.y == 0f ? 0.5f : local.y / (2f * half.y) + 0.5f;
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum OpaqueSortMode
    {
        Default = 0,
        FrontToBack = 1,
        NoDistanceSort = 2
    }
}
