// Stand-in for the Unity engine's rendering types. Art is blank: textures, materials and fonts hold
// no pixels, renderers draw nothing, particle effects emit nothing. Camera projects like a pinhole
// camera (vertical field of view, the screen's aspect) from its transform.
using System;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height) { }

        // Keeps the encoded image as it is: nothing here decodes or draws it.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes;
            return true;
        }
    }

    public class RenderTexture : Texture { }
    public class Material : Object { }
    public class Font : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    // A blank effect has no particles: playing it emits none, so it is never alive.
    public class ParticleSystem : Component
    {
        public void Play() { }
        public bool IsAlive() => false;
    }

    // Editor-only drawing: nothing is drawn in the player.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        internal float nearClipPlane = 0.3f;

        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float TanHalfFov => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        static float Aspect => (float)Screen.width / Screen.height;

        // x, y in 0..1 across the screen from the bottom left; z the depth in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = p.z * TanHalfFov;
            return new Vector3(0.5f + p.x / (h * Aspect) * 0.5f, 0.5f + p.y / h * 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = position.z * TanHalfFov;
            Vector3 p = new Vector3((position.x - 0.5f) * 2 * h * Aspect, (position.y - 0.5f) * 2 * h, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
