using UnityEngine;

/// <summary>
/// What a screen keeps of the player's work while it is open, so that the work can be taken up
/// again; it lets go of it when the screen's scene is unloaded.
/// </summary>
public abstract class SaveState : MonoBehaviour
{
    #region Unity methods

    /// <summary>
    /// The screen's scene is unloaded: the kept work is let go of.
    /// </summary>
    protected abstract void OnDestroy();

    #endregion

    #region Public methods

    /// <summary>
    /// Whether the kept work can be taken up again.
    /// </summary>
    public abstract bool CanResume();

    #endregion
}
