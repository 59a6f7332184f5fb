/*
 * Every LateUpdate, writes the left and right clipping x positions into the image material's
 * shader properties. Each side starts at its fixed clipping point and is narrowed by the first
 * active world point in its list, if there is one.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetPostClipping : MonoBehaviour
{
    private const string CLIPPING_RIGHT = "_PositionRight";
    private const string CLIPPING_LEFT = "_PositionLeft";

    [Header("Clipping")]
    [SerializeField]
    private Renderer m_ImageRenderer;
    [SerializeField]
    private Transform m_ClippingPointLeft;
    [SerializeField]
    private Transform m_ClippingPointRight;
    [SerializeField]
    private List<Transform> m_WorldClippingPointsLeft = new List<Transform>();
    [SerializeField]
    private List<Transform> m_WorldClippingPointsRight = new List<Transform>();

    private float m_LeftPoint;
    private float m_RightPoint;
    private int i;

    void LateUpdate()
    {
        UpdateMask();
    }

    public void UpdateMask()
    {
        m_LeftPoint = m_ClippingPointLeft.position.x;
        // Only the first active left point counts, and the larger x wins. With a fixed point at
        // -5, a world point at -3 gives -3, while one at -7 gives -5.
        for (i = 0; i < m_WorldClippingPointsLeft.Count; ++i)
        {
            if (m_WorldClippingPointsLeft[i].gameObject.activeInHierarchy)
            {
                m_LeftPoint = Mathf.Max(m_ClippingPointLeft.position.x, m_WorldClippingPointsLeft[i].position.x);
                break;
            }
        }

        m_RightPoint = m_ClippingPointRight.position.x;
        // This mirrors the left side with the smaller x: with a fixed point at 5, a world point at
        // 3 gives 3, while one at 7 gives 5.
        for (i = 0; i < m_WorldClippingPointsRight.Count; ++i)
        {
            if (m_WorldClippingPointsRight[i].gameObject.activeInHierarchy)
            {
                m_RightPoint = Mathf.Min(m_ClippingPointRight.position.x, m_WorldClippingPointsRight[i].position.x);
                break;
            }
        }

        // renderer.material is this renderer's own material instance, so the clipping values
        // affect only this image.
        m_ImageRenderer.material.SetFloat(CLIPPING_LEFT, m_LeftPoint);
        m_ImageRenderer.material.SetFloat(CLIPPING_RIGHT, m_RightPoint);
    }
}
