using UnityEngine;

namespace TelraTia.BelnoTra.Extensions
{
    public static class TextureExtensions
    {
        /// <summary>
        /// A sprite showing the whole texture, pivoted on its centre.
        /// </summary>
        public static Sprite ToSprite(this Texture2D texture)
        {
            return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
