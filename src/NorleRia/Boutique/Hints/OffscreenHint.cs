/*
 * An edge-of-screen indicator for clients that have scrolled out of view on one side. Each
 * UpdateHint, called per frame by its controller, picks the eligible client nearest the camera
 * horizontally that lies beyond the screen edge chosen by m_Sign. It then shows the hint with that
 * client's screenshot, or hides it when there is none. Showing and hiding run through bounce
 * animations tracked by m_CurrentState, and tapping the hint passes the client's position to the
 * scroll callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Boutique.Hints
{
    public class OffscreenHint : MonoBehaviour
    {
        /// <summary>
        /// Declaration order matters: Show and Hide compare states with &lt; and &gt;=, so SHOWING
        /// and SHOWN count as visible and HIDING and HIDDEN as not.
        /// </summary>
        public enum eState
        {
            SHOWING, SHOWN, HIDING, HIDDEN
        }

        /// <summary>
        /// A negative m_Sign watches the left screen edge, and zero or positive the right, since
        /// Mathf.Sign returns 1 for 0. m_Buffer is in screen pixels; it moves the edge outward, or
        /// inward when negative.
        /// </summary>
        [Header("Settings")]
        [Tooltip("This is the side of the camera the hint will be looking for.")]
        [Range(-1, 1)]
        [SerializeField]
        int m_Sign;

        [Range(-100, 100)]
        [SerializeField]
        float m_Buffer;

        [Header("Bounce")]
        [SerializeField]
        BouncyScale m_BounceIn;

        [SerializeField]
        BouncyScale m_BounceOut;

        [SerializeField]
        BouncyScale m_BounceSwitch;

        [SerializeField]
        Pulse m_PulseHint;

        [Header("Screenshot")]
        [SerializeField]
        Renderer m_ScreenshotRenderer;

        [Header("Button")]
        [SerializeField]
        UIButton m_Button;

        Action<Vector3> m_ScrollAction = null;

        List<ClientAnchor> m_ClientAnchors;

        eState m_CurrentState = eState.HIDDEN;

        ClientAnchor m_CurrentClient;
        ClientAnchor CurrentClient
        {
            get { return m_CurrentClient; }
            // Swaps the screenshot only on change. The switch bounce plays only when one client
            // replaces another, not on the first assignment. Setting null keeps the old texture on
            // the renderer.
            set
            {
                if (m_CurrentClient != value)
                {
                    SetClientScreenshot(value, m_CurrentClient != null);
                    m_CurrentClient = value;
                }
            }
        }

        ClientAnchor m_TempClient;
        Vector3 m_TempV3;

        void OnDestroy()
        {
            m_Button.ButtonFiredResponse -= OnButtonFired;
        }

        public void Initialize(List<ClientAnchor> clientAnchors, Action<Vector3> scrollAction)
        {
            m_ClientAnchors = clientAnchors;

            // Removing first keeps repeated Initialize calls from subscribing twice.
            m_Button.ButtonFiredResponse -= OnButtonFired;
            m_Button.ButtonFiredResponse += OnButtonFired;
            m_ScrollAction = scrollAction;

            Hide(true);
        }

        /// <summary>
        /// Runs even while this GameObject is inactive, since the controller calls it directly;
        /// Show reactivates the object.
        /// </summary>
        public void UpdateHint()
        {
            if (m_ClientAnchors != null)
            {
                CurrentClient = GetClosestOffscreenClient();

                if (CurrentClient != null)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        public void Show(bool immediate = false)
        {
            this.gameObject.SetActive(true);

            if (immediate)
            {
                OnShown();
                return;
            }

            // No-op when already showing or shown, so per-frame calls don't restart the bounce.
            // Calling Show during HIDING interrupts the hide: its bounce stops before it can hide.
            if (m_CurrentState >= eState.HIDING)
            {
                m_BounceOut.StopBounce(false);
                m_CurrentState = eState.SHOWING;
                m_BounceIn.StartBounce(OnShown);
            }
        }

        public void Hide(bool immediate = false)
        {
            // The pulse stops on every Hide call, even while already hiding.
            m_PulseHint.IsEnabled = false;

            if (immediate)
            {
                OnHidden();
                return;
            }

            // Only starts from SHOWING or SHOWN, so repeated calls don't restart the hide bounce.
            if (m_CurrentState < eState.HIDING)
            {
                m_CurrentState = eState.HIDING;
                m_BounceOut.StartBounce(OnHidden);
            }
        }

        ClientAnchor GetClosestOffscreenClient()
        {
            m_TempClient = null;

            for (int i = 0; i < m_ClientAnchors.Count; ++i)
            {
                // Eligible clients need a character and a hint texture. On equal distance the
                // earlier anchor is kept, since IsClosest is strict.
                if (m_ClientAnchors[i].HasCharacter &&
                    m_ClientAnchors[i].HintTexture != null &&
                    IsOffscreen(m_ClientAnchors[i]))
                {
                    if (m_TempClient == null || IsClosest(m_ClientAnchors[i], m_TempClient))
                    {
                        m_TempClient = m_ClientAnchors[i];
                    }
                }
            }

            return m_TempClient;
        }

        bool IsOffscreen(ClientAnchor clientAnchor)
        {
            // Screen x comes from the main camera but the width from the GUI camera. For example,
            // with width 1080 and buffer 50 on the right side, a client counts as offscreen only
            // once x passes 1130.
            m_TempV3 = CameraManager.Instance.MainCamera.WorldToScreenPoint(clientAnchor.transform.position);

            if ((m_TempV3.x < 0 - m_Buffer
                && Mathf.Sign(m_Sign) < 0)
                || (m_TempV3.x > (CameraManager.Instance.GUICamera.pixelWidth + m_Buffer)
                && Mathf.Sign(m_Sign) > 0))
            {
                return true;
            }

            return false;
        }

        bool IsClosest(ClientAnchor x, ClientAnchor y)
        {
            // Compares only the world-space x distance to the main camera.
            if (Mathf.Abs(x.transform.position.x - CameraManager.Instance.MainCamera.transform.position.x)
                < Mathf.Abs(y.transform.position.x - CameraManager.Instance.MainCamera.transform.position.x))
            {
                return true;
            }

            return false;
        }

        void SetClientScreenshot(ClientAnchor client, bool bounce)
        {
            // If there is a matching screenshot for the client, update the screenshot texture and run the switch animation
            if (client != null)
            {
                m_ScreenshotRenderer.material.SetTexture("_MainTex", client.HintTexture);

                if (bounce)
                {
                    m_BounceSwitch.StartBounce();
                }
            }
        }

        void OnShown()
        {
            m_CurrentState = eState.SHOWN;
            m_BounceIn.StopBounce(true);
            m_PulseHint.IsEnabled = true;
        }

        /// <summary>
        /// Deactivating the GameObject completes the hide.
        /// </summary>
        void OnHidden()
        {
            m_CurrentState = eState.HIDDEN;
            m_BounceOut.StopBounce(true);
            this.gameObject.SetActive(false);
        }

        void OnButtonFired()
        {
            if (m_CurrentClient != null && m_ScrollAction != null)
            {
                m_ScrollAction.Invoke(m_CurrentClient.transform.position);
            }
        }
    }
}
