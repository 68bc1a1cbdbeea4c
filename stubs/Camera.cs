// Plain stand-in for the Unity engine's Camera, so the game's scripts can run without Unity.
// Every camera is orthographic: it sees a box orthographicSize high on each side of its centre, as wide
// as the screen's aspect (Screen.width / Screen.height) makes it, along its forward. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();

        [SerializeField] internal float m_OrthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera"
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_All)
                {
                    if (c != null && c.enabled && Physics.InScene(c.gameObject) && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        static float Aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        // The ray from that screen point on the camera's plane, along the camera's forward
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 v = ScreenToViewportPoint(pos);
            Transform t = transform;
            Vector3 onPlane = new Vector3((v.x * 2f - 1f) * m_OrthographicSize * Aspect, (v.y * 2f - 1f) * m_OrthographicSize, 0f);
            return new Ray(t.position + t.rotation * onPlane, t.forward);
        }

        // (0,0) bottom left to (1,1) top right of the view; z is the distance in front of the camera
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            return new Vector3(local.x / (2f * m_OrthographicSize * Aspect) + 0.5f, local.y / (2f * m_OrthographicSize) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        internal static void Reset()
        {
            s_All.Clear();
        }

        internal override void OnAdded()
        {
            base.OnAdded();
            s_All.Add(this);
        }

        internal override void OnRemoved()
        {
            s_All.Remove(this);
            base.OnRemoved();
        }
    }
}
