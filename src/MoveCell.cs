/*
 * Moves a transform to a target with SmoothStep easing, holds it there, then eases it back to
 * where it began. StartMove records the object, the target and the start position and resets the
 * clock. Update then advances m_Time each frame through three phases: a forward leg over
 * m_TimeToMove, a hold of m_Delay in which the optional callback fires once, and a return leg over
 * another m_TimeToMove. The target's position is read every frame, so a moving target is followed
 * on both legs. With both durations at 1, the forward leg spans 0–1 s, the hold 1–2 s and the
 * return 2–3 s.
 */
using System;
using UnityEngine;

public class MoveCell : MonoBehaviour
{
    [SerializeField]
    Transform m_TargetPosition;
    [SerializeField]
    Transform m_ObjectToMove;
    [SerializeField]
    float m_TimeToMove = 1f;
    [SerializeField]
    float m_Delay = 1f;

    Vector3 m_TempPosition = new Vector3(0, 0, 0);
    Vector3 m_StartPosition;

    bool m_IsMoving = false;
    bool m_IsReversed = false;
    float m_Time = 0;
    Action m_OnDone;

    void Update()
    {
        if (m_IsMoving)
        {
            m_Time += Time.deltaTime;

            // m_OnDone fires once, on the first frame inside the hold window or past it when a
            // frame steps over it. m_IsReversed both guards it and switches the later frames to
            // the return leg.
            if (m_Time >= m_TimeToMove && (m_Time <= m_TimeToMove + m_Delay || !m_IsReversed))
            {
                if (!m_IsReversed)
                {
                    // Set before the call, so a move that the callback starts is not reversed.
                    m_IsReversed = true;
                    if (m_OnDone != null)
                    {
                        m_OnDone();
                    }
                }

                return;
            }

            // Past the end of the return leg. StopMove clears m_Time and m_IsReversed, so the
            // forward branch below still runs this frame with ratio 0 and leaves the object
            // exactly at its start position.
            if (m_Time >= m_TimeToMove * 2 + m_Delay)
            {
                StopMove();
            }

            if (!m_IsReversed)
            {
                // Forward leg: the ratio is m_Time / m_TimeToMove, and SmoothStep clamps it to
                // 0..1. For example, 0.5 s into a 1 s move gives the eased midpoint.
                m_TempPosition.x = Mathf.SmoothStep(m_StartPosition.x, m_TargetPosition.position.x, m_Time / m_TimeToMove);
                m_TempPosition.y = Mathf.SmoothStep(m_StartPosition.y, m_TargetPosition.position.y, m_Time / m_TimeToMove);
                m_TempPosition.z = Mathf.SmoothStep(m_StartPosition.z, m_TargetPosition.position.z, m_Time / m_TimeToMove);
                m_ObjectToMove.position = m_TempPosition;
            }
            else
            {
                // Return leg: the ratio counts from the end of the hold. With both durations at 1
                // and m_Time at 2.5, it is 0.5, halfway back.
                m_TempPosition.x = Mathf.SmoothStep(m_TargetPosition.position.x, m_StartPosition.x, (m_Time - m_TimeToMove - m_Delay) / m_TimeToMove);
                m_TempPosition.y = Mathf.SmoothStep(m_TargetPosition.position.y, m_StartPosition.y, (m_Time - m_TimeToMove - m_Delay) / m_TimeToMove);
                m_TempPosition.z = Mathf.SmoothStep(m_TargetPosition.position.z, m_StartPosition.z, (m_Time - m_TimeToMove - m_Delay) / m_TimeToMove);
                m_ObjectToMove.position = m_TempPosition;
            }
        }
    }

    /// <summary>
    /// Overwrites any move in progress, including the inspector-assigned target and object, and
    /// restarts the clock. objectToMove must not be null, since its position is read at once as the
    /// return point.
    /// </summary>
    public void StartMove(Transform targetPositon, Transform objectToMove, Action onDone = null)
    {
        m_IsReversed = false;
        m_IsMoving = true;
        m_Time = 0;
        m_OnDone = onDone;
        m_TargetPosition = targetPositon;
        m_ObjectToMove = objectToMove;
        m_StartPosition = m_ObjectToMove.position;
    }

    /// <summary>
    /// Returns to the idle state; Update then does nothing until the next StartMove.
    /// </summary>
    void StopMove()
    {
        m_IsReversed = false;
        m_IsMoving = false;
        m_Time = 0;
        m_OnDone = null;
    }
}
