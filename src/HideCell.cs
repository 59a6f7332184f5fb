/*
 * Moves a transform through a list of waypoints, easing x and y with SmoothStep over each point's
 * own duration while leaving z as it is, then calls an optional callback. StartHideMove starts
 * from the object's current position and StartShowMove from the offscreen point. Each uses its
 * serialized list unless a list is passed in. SetupMove resets the shared timer, index and start
 * position, and Update drives the run. When a segment's time is used up, NexPostion makes that
 * waypoint the next start and advances, and StopMoving ends the run after the last waypoint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides funtionality for hiding a cell offscreen
/// </summary>
public class HideCell : MonoBehaviour 
{
    [Header("Tranforms")]
    [SerializeField]
    private Transform m_OffscreenPosition;

    [SerializeField]
    private List<TargetPoints> m_HideTargetPoints;

    [SerializeField]
    private List<TargetPoints> m_ShowTargetPoints;

    private List<TargetPoints> m_CurrentTargetPoints;

    private Transform m_ObjectToMove;

    private bool m_IsMoving;
    private float m_CurrentTime;
    private int m_TargetIndex;

    private Vector3 m_TempPosition = new Vector3();
    private Vector3 m_StartPosition = new Vector3();

    private Action m_OnDone;

    [Serializable]
    public class TargetPoints
    {
        [SerializeField]
        public Transform m_Position;

        [SerializeField]
        public float m_TimeToComplete;
    }

    // Update is called once per frame
    private void Update()
    {
        if(m_IsMoving)
        {
            m_CurrentTime += Time.deltaTime;
            // A segment whose time is zero or less is skipped on its first frame, which also keeps
            // the division below from dividing by zero. The list must hold at least one entry,
            // because index 0 is read on the first frame.
            if(m_CurrentTime >= m_CurrentTargetPoints[m_TargetIndex].m_TimeToComplete)
            {
                NexPostion();
            }
            else
            {
                // Example: a 1 s segment at 0.25 s gives a SmoothStep ratio of about 0.16, so
                // movement starts and ends slowly.
                m_TempPosition.x = Mathf.SmoothStep(m_StartPosition.x, m_CurrentTargetPoints[m_TargetIndex].m_Position.position.x, m_CurrentTime / m_CurrentTargetPoints[m_TargetIndex].m_TimeToComplete);
                m_TempPosition.y = Mathf.SmoothStep(m_StartPosition.y, m_CurrentTargetPoints[m_TargetIndex].m_Position.position.y, m_CurrentTime / m_CurrentTargetPoints[m_TargetIndex].m_TimeToComplete);

                //These x and y values are replaced but this is just here to ensure the z position isn't messed up
                m_TempPosition.z = m_ObjectToMove.position.z;

                m_ObjectToMove.position = m_TempPosition;
            }
        }
    }

    public void StartHideMove(Transform objectToMove, List<TargetPoints> targetPositions = null, Action onDone = null)
    {
        // The show and hide moves differ only in the start point and the default list;
        // StartShowMove begins from the offscreen point without first placing the object there,
        // and the first Update frame does that.
        SetupMove(objectToMove, objectToMove.position, onDone);

        if (targetPositions != null)
        {
            m_CurrentTargetPoints = targetPositions;
        }
        else
        {
            m_CurrentTargetPoints = m_HideTargetPoints;
        }
    }

    public void StartShowMove(Transform objectToMove, List<TargetPoints> targetPositions = null, Action onDone = null)
    {
        SetupMove(objectToMove, m_OffscreenPosition.position, onDone);

        if (targetPositions != null)
        {
            m_CurrentTargetPoints = targetPositions;
        }
        else
        {
            m_CurrentTargetPoints = m_ShowTargetPoints;
        }
    }

    private void SetupMove(Transform objectToMove, Vector3 startPosition, Action onDone)
    {
        m_IsMoving = true;
        m_CurrentTime = 0;
        m_OnDone = onDone;
        m_TargetIndex = 0;
        m_ObjectToMove = objectToMove;
        m_StartPosition = startPosition;
    }

    private void NexPostion()
    {
        m_CurrentTime = 0;
        // The next segment starts from the waypoint itself rather than from the object's last
        // eased position.
        m_StartPosition = m_CurrentTargetPoints[m_TargetIndex].m_Position.position;

        m_TargetIndex++;

        // Running past the end stops the move; a list of n points takes n calls here.
        if (m_TargetIndex >= m_CurrentTargetPoints.Count)
        {
            StopMoving();
        }
    }

    private void StopMoving()
    {
        m_IsMoving = false;
        m_TargetIndex = 0;

        if (m_OnDone != null)
        {
            // Cleared before the call so the callback fires only once per move, and a move it
            // starts keeps its own callback.
            Action onDone = m_OnDone;
            m_OnDone = null;
            onDone();
        }
    }
}
