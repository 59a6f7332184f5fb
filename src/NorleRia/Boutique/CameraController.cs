using System;
using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// Scrolls the boutique's main camera along x, between m_MinX and m_MaxX when they differ:
    /// dragged by touch while touches are on, or moved to a point over a time.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        [SerializeField]
        private float m_MinX;

        [SerializeField]
        private float m_MaxX;

        private Action m_OnScrollStarted;

        private bool m_IsHandlingTouches;

        private Vector3 m_LastTouchPosition;

        private Transform CameraTransform
        {
            get { return CameraManager.Instance.MainCamera.transform; }
        }

        private void Update()
        {
            if (!m_IsHandlingTouches)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                m_LastTouchPosition = Input.mousePosition;
                StopAllCoroutines();
                OnScrollStarted();
            }
            else if (Input.GetMouseButton(0))
            {
                Camera camera = CameraManager.Instance.MainCamera;
                float delta = camera.ScreenToWorldPoint(m_LastTouchPosition).x - camera.ScreenToWorldPoint(Input.mousePosition).x;
                m_LastTouchPosition = Input.mousePosition;
                SetX(CameraTransform.position.x + delta);
            }
        }

        /// <summary>
        /// Puts the camera at the position's x and y; onScrollStarted is called whenever a scroll
        /// starts.
        /// </summary>
        public void Initialize(Vector3 position, Action onScrollStarted)
        {
            m_OnScrollStarted = onScrollStarted;
            Vector3 cameraPosition = CameraTransform.position;
            cameraPosition.y = position.y;
            CameraTransform.position = cameraPosition;
            SetX(position.x);
        }

        public void ToggleTouches(bool isHandlingTouches)
        {
            m_IsHandlingTouches = isHandlingTouches;
        }

        /// <summary>
        /// Scrolls the camera to the position's x over that time.
        /// </summary>
        public void AutoScrollTo(Vector3 position, float time)
        {
            StopAllCoroutines();
            OnScrollStarted();
            float from = CameraTransform.position.x;
            StartCoroutine(InterpolateValue.Animate(time, r => SetX(Mathf.Lerp(from, position.x, r)), null));
        }

        private void SetX(float x)
        {
            Vector3 cameraPosition = CameraTransform.position;
            cameraPosition.x = m_MaxX > m_MinX ? Mathf.Clamp(x, m_MinX, m_MaxX) : x;
            CameraTransform.position = cameraPosition;
        }

        private void OnScrollStarted()
        {
            if (m_OnScrollStarted != null)
            {
                m_OnScrollStarted();
            }
        }
    }
}
