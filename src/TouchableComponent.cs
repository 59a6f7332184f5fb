/// <summary>
/// The part of an object that takes touches, through its touch handler.
/// </summary>
public class TouchableComponent
{
    #region Fields

    private readonly TouchHandler m_TouchHandler = new TouchHandler();

    #endregion

    #region Public methods

    public TouchHandler getTouchHandler()
    {
        return m_TouchHandler;
    }

    #endregion
}
