/*
 * Serializable struct pairing greyscale and non-greyscale atlas sprites with an integer part.
 */
using System;

namespace NorleRia.Dressup
{
    [Serializable]
    public struct sClothingAnchorData
    {
        public AtlasSprite m_GreyscaleSprite;
        public AtlasSprite m_NonGreyscaleSprite;

        public int m_Part;
    }
}
