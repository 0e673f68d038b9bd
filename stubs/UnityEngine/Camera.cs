// Stand-in for UnityEngine.Camera: nothing is drawn. A camera holds its settings, maps between the world and
// the screen (a perspective view of Screen's size), and Render clears its target texture, the only thing a
// render leaves when no renderer draws the scene. Camera.main is the first enabled camera tagged MainCamera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> cameras = new List<Camera>();
        private const float FieldOfView = 60f;
        private const float NearClipPlane = 0.3f;

        public float farClipPlane = 1000f;
        public bool layerCullSpherical;
        public RenderTexture targetTexture;
        private float[] cullDistances = new float[32];

        static Camera()
        {
            EngineLoop.Resetting += cameras.Clear;
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            cameras.Add(this);
        }

        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c.destroyed);
                return cameras.Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }

        public float[] layerCullDistances
        {
            get { return (float[])cullDistances.Clone(); }
            set
            {
                var copy = new float[32];
                Array.Copy(value, copy, Math.Min(32, value.Length));
                cullDistances = copy;
            }
        }

        public void Render()
        {
            if (targetTexture == null) return;
            Color32[] px = targetTexture.Pixels;
            for (int i = 0; i < px.Length; i++)
            {
                px[i] = new Color32(0, 0, 0, 255);
            }
        }

        // Half the view's extent at unit distance: (horizontal, vertical).
        private static Vector2 Spread()
        {
            float v = (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(v * Screen.width / Screen.height, v);
        }

        // From the near plane, through the pixel.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector2 spread = Spread();
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * spread.x, (position.y / Screen.height * 2f - 1f) * spread.y, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * NearClipPlane, dir);
        }

        // Pixels from the bottom left, and the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Mathf.Abs(local.z) < 1e-6f) return new Vector3(0f, 0f, local.z);
            Vector2 spread = Spread();
            float x = (local.x / (local.z * spread.x) + 1f) * 0.5f * Screen.width;
            float y = (local.y / (local.z * spread.y) + 1f) * 0.5f * Screen.height;
            return new Vector3(x, y, local.z);
        }
    }
}
