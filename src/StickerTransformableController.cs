using UnityEngine;

/// <summary>
/// The touch controller of a sticker: its scaling is measured from the scale it had when placed.
/// </summary>
public class StickerTransformableController : TransformableController
{
    #region Fields

    private Vector3 m_InitialScale = Vector3.one;

    #endregion

    #region Public methods

    /// <summary>
    /// Takes the sticker's present scale as the one its scaling starts from.
    /// </summary>
    public void ResetInitialScale()
    {
        m_InitialScale = transform.localScale;
    }

    #endregion
}
