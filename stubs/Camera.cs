// Plain stand-in for the Unity engine's Camera, so the game's scripts can run without Unity.
// Every camera is orthographic: it sees a box orthographicSize high on each side of its centre, as wide
// as the screen's aspect (Screen.width / Screen.height) makes it, along its forward. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Every camera added to an object, in that order
        internal static readonly List<Camera> All = new List<Camera>();

        public float orthographicSize { get; set; } = 5f;

        // The first enabled camera on an active object tagged "MainCamera"
        public static Camera main
        {
            get { return All.Find(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")); }
        }

        static float Aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // The ray from that screen point on the camera's plane, along the camera's forward
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 v = ScreenToViewportPoint(pos);
            Transform t = transform;
            Vector3 onPlane = new Vector3((v.x * 2f - 1f) * orthographicSize * Aspect, (v.y * 2f - 1f) * orthographicSize, 0f);
            return new Ray(t.position + t.rotation * onPlane, t.forward);
        }

        // (0,0) bottom left to (1,1) top right of the view; z is the distance in front of the camera
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            return new Vector3(local.x / (2f * orthographicSize * Aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        internal override void OnAdded() => All.Add(this);
        internal override void OnRemoved() => All.Remove(this);
    }
}
