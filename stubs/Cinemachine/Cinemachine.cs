// Stand-in for Cinemachine (namespace Cinemachine): virtual cameras, brain and pipeline components keeping the values the game sets; no camera blending is simulated.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }

        int Priority { get; set; }

        GameObject VirtualCameraGameObject { get; }

        Transform LookAt { get; set; }

        Transform Follow { get; set; }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;

        public string Name
        {
            get { return name; }
        }

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public GameObject VirtualCameraGameObject
        {
            get { return this == null ? null : gameObject; }
        }

        public abstract Transform LookAt { get; set; }

        public abstract Transform Follow { get; set; }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt;
        public Transform m_Follow;

        private readonly List<CinemachineComponentBase> components = new List<CinemachineComponentBase>();

        public override Transform LookAt
        {
            get { return m_LookAt; }
            set { m_LookAt = value; }
        }

        public override Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        /// <summary>The pipeline component of type T, made on first request and kept.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            foreach (CinemachineComponentBase component in components)
            {
                T found = component as T;
                if (found != null)
                {
                    return found;
                }
            }
            // A missing stage is created and kept here, whereas Cinemachine returns null when the
            // camera's pipeline has no component of that type.
            T created = new T();
            created.VirtualCamera = this;
            components.Add(created);
            return created;
        }
    }

    /// <summary>Base of the pipeline stages held by a virtual camera.</summary>
    [Serializable]
    public abstract class CinemachineComponentBase
    {
        internal CinemachineVirtualCameraBase VirtualCamera;
    }

    [Serializable]
    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);
    }

    [Serializable]
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style
        {
            Cut,
            EaseInOut,
            EaseIn,
            EaseOut,
            HardIn,
            HardOut,
            Linear,
            Custom
        }

        public Style m_Style;
        public float m_Time;

        public CinemachineBlendDefinition(Style style, float time)
        {
            m_Style = style;
            m_Time = time;
        }

        public float BlendTime
        {
            get { return m_Style == Style.Cut ? 0f : m_Time; }
        }
    }

    public class CinemachineBlenderSettings : ScriptableObject
    {
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public enum UpdateMethod
        {
            FixedUpdate,
            LateUpdate,
            SmartUpdate
        }

        public bool m_ShowDebugText;
        public bool m_ShowCameraFrustum = true;
        public Transform m_WorldUpOverride;
        public UpdateMethod m_UpdateMethod = UpdateMethod.SmartUpdate;
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
        public CinemachineBlenderSettings m_CustomBlends;
        public UnityEvent m_CameraCutEvent = new UnityEvent();
        public UnityEvent m_CameraActivatedEvent = new UnityEvent();

        /// <summary>Cuts are instant here: no blend is ever in progress.</summary>
        public bool IsBlending
        {
            get { return false; }
        }

        /// <summary>The enabled virtual camera on an active object with the highest priority (the first one found on ties).</summary>
        public ICinemachineCamera ActiveVirtualCamera
        {
            get
            {
                CinemachineVirtualCameraBase best = null;
                foreach (CinemachineVirtualCameraBase vcam in EngineHost.ActiveComponents<CinemachineVirtualCameraBase>())
                {
                    if (vcam == null || !vcam.enabled)
                    {
                        continue;
                    }
                    // Only a strictly higher priority replaces best, so on a tie the camera met
                    // first stays active; Cinemachine instead prefers the camera activated most
                    // recently.
                    if (best == null || vcam.m_Priority > best.m_Priority)
                    {
                        best = vcam;
                    }
                }
                return best;
            }
        }
    }
}
