/*
 * Swings an object's rotation back and forth between two Euler-angle limits for a set time, then
 * eases it back to the halfway rotation and reports completion. StartSwing builds both
 * quaternions, stores the target and callback, and resets the timer. Update then calls Swing each
 * frame until m_SwingTime seconds pass, and LerpToCentre after that, which ends by calling
 * StopSwing. m_Ratio and m_IsIncreasing are not reset by StartSwing, so a new swing carries on
 * from their last values.
 */
using System;
using UnityEngine;

/// <summary>
/// Handles constant swing rotation around a central rotation
/// </summary>
public class ConstantSwingRotation : MonoBehaviour 
{
    [Header("Object to Swing")]
    public GameObject m_ObjectToSwing;

    [SerializeField]
    [Header("Rotation Limits")]
    private Vector3 m_MinEulerAngles = Vector3.zero;

    private Quaternion m_StartRotation = Quaternion.identity;

    [SerializeField]
    private Vector3 m_MaxEulerAngles = Vector3.zero;

    private Quaternion m_EndRotation = Quaternion.identity;

    [Header("Speed")]
    [SerializeField]
    private float m_UpdateSpeed = 1;

    [SerializeField]
    [Range(0f, 1f)]
    [Header("Start Values")]
    private float m_Ratio = 0.5f;

    [SerializeField]
    private float m_SwingTime = 1f;

    [SerializeField]
    private bool m_IsIncreasing = true;

    private Action m_OnDone;

    private bool m_IsSwinging;

    private float m_CurrentTime;
    
    // Update is called once per frame
    void Update()
    {
        if (!m_IsSwinging)
        {
            return;
        }

        m_CurrentTime += Time.deltaTime;

        // The timer keeps growing after the limit, so this branch runs every later frame until
        // StopSwing clears m_IsSwinging.
        if(m_CurrentTime >= m_SwingTime)
        {
            LerpToCentre();
        }
        else
        {
            Swing();
        }
    }

    public void StartSwing(GameObject objectToSwing, Action onDone = null)
    {
        m_StartRotation = Quaternion.Euler(m_MinEulerAngles);
        m_EndRotation = Quaternion.Euler(m_MaxEulerAngles);
        m_ObjectToSwing = objectToSwing;
        m_CurrentTime = 0;
        m_IsSwinging = true;

        m_OnDone = onDone;
    }

    public void StopSwing()
    {
        m_IsSwinging = false;

        if(m_OnDone != null)
        {
            m_OnDone();
        }
    }

    public void LerpToCentre()
    {
        // Checked before stepping, so the frame after the ratio is clamped to 0.5 is the one that
        // stops the swing and fires the callback.
        if(Mathf.Approximately(m_Ratio,0.5f))
        {
            StopSwing();
            return;
        }

        if(m_Ratio > 0.5f)
        {
            // Example: at speed 1 and 60 fps the ratio falls about 0.0167 a frame, so going from 1
            // back to 0.5 takes about 30 frames; the clamp keeps it from passing the centre.
            m_Ratio -= Time.deltaTime * m_UpdateSpeed;
            if(m_Ratio <= 0.5f)
            {
                m_Ratio = 0.5f;
            }
        }
        else
        {
            m_Ratio += Time.deltaTime * m_UpdateSpeed;
            if(m_Ratio >= 0.5f)
            {
                m_Ratio = 0.5f;
            }
        }


        m_ObjectToSwing.transform.rotation = Quaternion.LerpUnclamped(m_StartRotation, m_EndRotation, m_Ratio);
    }

    private void Swing()
    {
        if(m_IsIncreasing)
        {
            // With speed 2, a full cycle from 0 to 1 and back to 0 takes one second. The direction
            // flips only after the ratio is clamped at either end.
            m_Ratio += Time.deltaTime * m_UpdateSpeed;
            if (m_Ratio >= 1)
            {
                m_Ratio = 1;
                m_IsIncreasing = !m_IsIncreasing;
            }
        }
        else
        {
            m_Ratio -= Time.deltaTime * m_UpdateSpeed;
            if (m_Ratio <= 0)
            {
                m_Ratio = 0;
                m_IsIncreasing = !m_IsIncreasing;
            }
        }

        m_ObjectToSwing.transform.rotation = Quaternion.LerpUnclamped(m_StartRotation, m_EndRotation, m_Ratio);
    }
}
