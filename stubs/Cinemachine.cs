// Plain stand-in for Cinemachine's virtual cameras, so the game's scripts can run without it.
// The live virtual camera (highest m_Priority among the enabled ones on active objects) sets the main
// camera's position, rotation and orthographic size each LateUpdate. A camera with m_Follow keeps the
// offset to its target that it had when the target was given.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        // Every virtual camera added to an object, in that order
        internal static readonly List<CinemachineVirtualCameraBase> All = new List<CinemachineVirtualCameraBase>();

        public int m_Priority = 10;

        // Highest priority wins; on a tie the one added first
        internal static CinemachineVirtualCameraBase Live
        {
            get
            {
                CinemachineVirtualCameraBase live = null;
                foreach (CinemachineVirtualCameraBase v in All)
                {
                    if (v.enabled && v.gameObject.activeInHierarchy && (live == null || v.m_Priority > live.m_Priority))
                    {
                        live = v;
                    }
                }
                return live;
            }
        }

        internal override void OnAdded() => All.Add(this);
        internal override void OnRemoved() => All.Remove(this);
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 10f };
        public Transform m_Follow;

        [System.NonSerialized] Transform m_Followed;
        [System.NonSerialized] Vector3 m_FollowOffset;

        void LateUpdate()
        {
            if (m_Follow != m_Followed)
            {
                m_Followed = m_Follow;
                if (m_Follow != null)
                {
                    m_FollowOffset = transform.position - m_Follow.position;
                }
            }
            else if (m_Follow != null)
            {
                transform.position = m_Follow.position + m_FollowOffset;
            }

            Camera cam = Camera.main;
            if (Live == this && cam != null)
            {
                cam.transform.position = transform.position;
                cam.transform.rotation = transform.rotation;
                cam.orthographicSize = m_Lens.OrthographicSize;
            }
        }
    }
}
