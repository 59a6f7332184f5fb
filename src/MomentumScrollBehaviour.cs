using UnityEngine;

/// <summary>
/// Scrolling that keeps going on its own momentum: the list moves at the scroll velocity, which
/// slows down by DECELERATION every second until the list rests.
/// </summary>
public class MomentumScrollBehaviour : ScrollBehaviour
{
    #region Constants

    // Speed lost per second, in list units per second
    private const float DECELERATION = 10f;

    #endregion

    #region Fields

    private float m_ScrollVelocity = 0f;

    #endregion

    #region Constructors

    public MomentumScrollBehaviour(ScrollItemController scrollItemController)
        : base(scrollItemController)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// The current speed of the list, positive forwards.
    /// </summary>
    public float ScrollVelocity
    {
        get { return m_ScrollVelocity; }
    }

    public override bool IsScrolling
    {
        get { return m_ScrollVelocity != 0f; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Sets the list going round in the direction given, at the speed's size capped by the
    /// controller's scroll velocity.
    /// </summary>
    public void ScrollLoop(float velocity, bool forwardDirection)
    {
        float speed = Mathf.Min(Mathf.Abs(velocity), Mathf.Abs(m_ScrollItemController.ScrollVelocity));
        m_ScrollVelocity = forwardDirection ? speed : -speed;
    }

    public override float UpdateScroll(float deltaTime)
    {
        float distance = m_ScrollVelocity * deltaTime;
        float speed = Mathf.Max(0f, Mathf.Abs(m_ScrollVelocity) - DECELERATION * deltaTime);
        m_ScrollVelocity = m_ScrollVelocity >= 0f ? speed : -speed;
        return distance;
    }

    public override void StopScroll()
    {
        m_ScrollVelocity = 0f;
    }

    #endregion
}
