/*
 * Jitters an object's local position around where it started for a set time, then puts it back and
 * runs an optional callback. Each unpaused frame, LateUpdate applies a random offset inside an
 * ellipse sized by ShakeAmount; when shaking downward only, y never rises above the start.
 */
using System;
using NorleRia.Utilities;
using UnityEngine;

public class ShakeTransform : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ShakeObject;
    [SerializeField]
    private float m_ShakeTime;
    [SerializeField]
    private Vector2 m_ShakeAmount;


    private float m_Time;
    private bool m_IsShaking;

    private Vector3 m_InitialPosition;
    private Vector3 m_ShakePosition;

    private Action m_OnDone;
    private bool m_ShakeUpwards;

    public Vector2 ShakeAmount
    {
        get { return m_ShakeAmount; }
        set { m_ShakeAmount = value; }
    }

    private void LateUpdate()
    {
        if (PauseManager.Instance.IsPaused)
            return;

        if (m_ShakeObject != null && m_IsShaking)
        {
            m_Time += Time.deltaTime;
            // insideUnitCircle is scaled per axis, so an amount of (2, 1) gives offsets of up to 2
            // in x and 1 in y, with z unchanged.
            m_ShakePosition = m_InitialPosition + Vector3.Scale(UnityEngine.Random.insideUnitCircle, m_ShakeAmount);

            if (!m_ShakeUpwards)
            {
                m_ShakePosition.y = Mathf.Min(m_ShakePosition.y, m_InitialPosition.y);
            }

            m_ShakeObject.transform.localPosition = m_ShakePosition;

            if (m_Time >= m_ShakeTime)
                StopShaking();
        }
    }

    public void Shake(Action onDone = null)
    {
        // A call while already shaking is ignored, including its onDone.
        if (!m_IsShaking)
        {
            m_Time      = 0.0f;
            m_IsShaking = true;

            m_InitialPosition = m_ShakeObject.transform.localPosition;

            m_OnDone = onDone;
        }
    }

    /// <summary>
    /// Sets the object, duration and direction even mid-shake. The bool field defaults to false, so
    /// the other overloads shake downward only until this one sets it.
    /// </summary>
    public void Shake(GameObject shakeObject, float time, Action onDone = null, bool shakeUpwards = true)
    {
        m_ShakeObject = shakeObject;
        m_ShakeTime   = time;
        m_ShakeUpwards = shakeUpwards;

        Shake(onDone);
    }

    public void Shake()
    {
        Shake(null);
    }

    public void StopShaking()
    {
        m_IsShaking = false;
        m_ShakeObject.transform.localPosition = m_InitialPosition;

        m_OnDone?.Invoke();
    }
}
