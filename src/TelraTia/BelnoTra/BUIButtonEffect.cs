/*
 * Hooks a derived effect to the IBUIButton on its own GameObject. Awake subscribes three delegates
 * that forward the button's down, up and cancel events to the virtual effect methods, and
 * OnDestroy removes the same delegates.
 */
using System;
using UnityEngine;

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// An effect of the button on the same GameObject: it is told when the button is pressed,
    /// released and deselected.
    /// </summary>
    public abstract class BUIButtonEffect : MonoBehaviour
    {
        #region Fields

        private IBUIButton m_Button;
        /// <summary>
        /// The delegates are kept so OnDestroy can remove the very instances it added; a new lambda
        /// there would not match the subscribed one.
        /// </summary>
        private Action m_Pressed;
        private Action m_Released;
        private Action m_Deselected;

        #endregion

        #region Unity methods

        protected virtual void Awake()
        {
            m_Button = GetComponent<IBUIButton>();
            // Without a button nothing is hooked, and the effect methods are never called.
            if (m_Button != null)
            {
                m_Pressed = () => OnButtonPressed(m_Button);
                m_Released = () => OnButtonReleased(m_Button);
                m_Deselected = () => OnButtonDeselected(m_Button);
                m_Button.ButtonDownResponse += m_Pressed;
                m_Button.ButtonUpResponse += m_Released;
                m_Button.ButtonCancelResponse += m_Deselected;
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_Button != null)
            {
                m_Button.ButtonDownResponse -= m_Pressed;
                m_Button.ButtonUpResponse -= m_Released;
                m_Button.ButtonCancelResponse -= m_Deselected;
            }
        }

        #endregion

        #region Effects

        protected virtual void OnButtonPressed(IBUIButton button)
        {
        }

        protected virtual void OnButtonReleased(IBUIButton button)
        {
        }

        protected virtual void OnButtonDeselected(IBUIButton button)
        {
        }

        #endregion
    }
}
