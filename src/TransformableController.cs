/// <summary>
/// An object the player moves, scales and turns by touch; its observers are told when a touch
/// starts, moves and ends.
/// </summary>
public class TransformableController : Subject
{
    #region Types

    /// <summary>
    /// The notification args: the step of the touch.
    /// </summary>
    public enum TouchStates
    {
        TouchStart,
        TouchMove,
        TouchEnd
    }

    #endregion
}
