/// <summary>
/// A list of entries that tells its observers how its scrolling goes.
/// </summary>
public class BaseItemController : Subject
{
    #region Types

    public enum eNotifyState
    {
        SCROLL_FINISHED
    }

    #endregion
}
