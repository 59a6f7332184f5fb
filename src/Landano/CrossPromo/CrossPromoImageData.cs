using UnityEngine;

namespace Landano.CrossPromo
{
    /// <summary>
    /// The download of one cross-promo image: its result and, when it succeeded, its texture.
    /// </summary>
    public class CrossPromoImageData
    {
        #region Fields

        private readonly eDownloadResult m_Result;
        private readonly Texture2D m_Image;

        #endregion

        #region Constructors

        public CrossPromoImageData(eDownloadResult result, Texture2D image)
        {
            m_Result = result;
            m_Image = image;
        }

        #endregion

        #region Properties

        public eDownloadResult Result { get { return m_Result; } }

        /// <summary>
        /// Null unless the download succeeded.
        /// </summary>
        public Texture2D Image { get { return m_Image; } }

        #endregion
    }
}
