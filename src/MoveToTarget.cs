/*
 * Places this object between a live start transform and a cached ending point, using a serialized
 * ratio that can be changed from outside, such as by animation. The ending position and scale are
 * cached in Awake, and again whenever ResetStartingPositon is called. The start transform is read
 * every time the ratio changes.
 */
using UnityEngine;

public class MoveToTarget : MonoBehaviour
{
    [SerializeField]
    public float m_Ratio;
    [SerializeField]
    public Transform m_StartingTarget;
    [SerializeField]
    public Transform m_EndingTarget;
    [SerializeField]
    private bool m_UseYPosition = true;
    [SerializeField]
    private bool m_ShouldResize;

    private float m_OldRatio;
    private Vector3 m_EndingPosition;
    private Vector3 m_EndingSize;

    private void Awake()
    {
        ResetStartingPositon();
    }

    private void Update()
    {
        // Runs only on frames where the ratio differs from the last applied value; m_OldRatio
        // starts at 0, so a ratio left at 0 never moves the object.
        if (m_Ratio != m_OldRatio)
        {
            m_OldRatio = m_Ratio;
            // Vector3.Lerp clamps the ratio to 0..1; a ratio of 0.5 puts the object halfway
            // between the start and the end.
            transform.position = Vector3.Lerp(m_StartingTarget.position, m_EndingPosition, m_Ratio);

            if (m_ShouldResize)
            {
                transform.localScale = Vector3.Lerp(m_StartingTarget.localScale, m_EndingSize, m_Ratio);
            }
        }
    }

    public void ResetStartingPositon()
    {
        if (m_EndingTarget == null)
        {
            // With no ending target, the object's own position and scale at the time of this call
            // become the end.
            m_EndingPosition = transform.position;
            m_EndingSize = transform.localScale;
        }
        else
        {
            m_EndingPosition = m_EndingTarget.transform.position;
            m_EndingSize = m_EndingTarget.transform.localScale;
        }

        // When Y is not used, the start target is moved to the ending height, so the interpolation
        // runs only in X and Z.
        if (!m_UseYPosition)
        {
            m_StartingTarget.position = new Vector3(m_StartingTarget.position.x, m_EndingPosition.y, m_StartingTarget.position.z);
        }
    }
}
