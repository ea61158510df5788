// Stand-in for Cinemachine: a plain stand-in that keeps what the game sets on its virtual camera.
// It moves no camera.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;

        public Transform Follow { get => m_Follow; set => m_Follow = value; }

        /// <summary>The pipeline components sit on the camera's object or its children.</summary>
        public T GetCinemachineComponent<T>() where T : Component => GetComponentInChildren<T>();
    }

    public class CinemachineOrbitalTransposer : MonoBehaviour
    {
        public Vector3 m_FollowOffset;
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float m_AmplitudeGain;
    }

    public class CinemachineConfiner2D : MonoBehaviour
    {
        /// <summary>How often the confiner was told its shape changed.</summary>
        public int invalidations;

        public void InvalidateCache() => invalidations++;
    }
}
