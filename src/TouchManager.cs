/// <summary>
/// Dispatches touches to the game's buttons; the flow turns touches off while it changes views.
/// </summary>
public class TouchManager : SingletonComponent<TouchManager>
{
    #region Properties

    /// <summary>
    /// While false, touches are ignored.
    /// </summary>
    public bool IsHandlingTouches { get; set; } = true;

    #endregion
}
