/*
 * Resamples a texture to a new size by computing Catmull-Rom cubic weights around each destination
 * pixel's source position, folding them into four bilinear reads from the source, and blending
 * that result half and half with the nearest source pixel. SampleBicubic is the only entry point.
 * The static colour arrays and vectors are scratch state overwritten on every call, and each call
 * creates and returns a new destination texture.
 */
using UnityEngine;

namespace Landano.CrossPromo
{
    public static class BicubicFiltering
    {
        /// <summary>
        /// Weight of the bicubic sample in the final Lerp; 0.5 gives it and the nearest pixel equal
        /// shares.
        /// </summary>
        const float BLEND_VALUE = 0.5f; ///NEARESTISH

        static Color32[] m_SourceTextureColors;
        static Color32[] colors;

        static Vector2 texelCenter = Vector2.zero, CalcOriginalUV = Vector2.zero, Calcf0 = Vector2.zero, Calcf1 = Vector2.zero, textureDimensions = Vector2.zero, invTextureDimensions = Vector2.zero;

        static Texture2D destTex = new Texture2D(128, 128, TextureFormat.ARGB32, false);

        public static Texture2D SampleBicubic(Texture2D texture, Vector2 resolution)
        {
            m_SourceTextureColors = texture.GetPixels32();

            // The resolution is truncated to whole pixels, and the texture has no mipmaps.
            destTex = new Texture2D((int)resolution.x, (int)resolution.y, TextureFormat.ARGB32, false);

            colors = destTex.GetPixels32();
            // The texel grid is the source texture's.
            textureDimensions = new Vector2(texture.width, texture.height);
            invTextureDimensions.x = 1.0f / textureDimensions.x;
            invTextureDimensions.y = 1.0f / textureDimensions.y;
            for (int y = 0; y < destTex.height; ++y)
            {
                int rowStart = y * destTex.width;
                for (int x = 0; x < destTex.width; x++)
                {
                    CalcOriginalUV.x = (float)x / (float)destTex.width;
                    CalcOriginalUV.y = (float)y / (float)destTex.height;

                    Vector2 TexelCoordinate = Vector3.Scale(CalcOriginalUV, textureDimensions);

                    // Snaps to the centre of the texel at or before the sample, so f below lies in
                    // [0,1). With a 64-wide destination and a 128-wide source, x = 3 gives
                    // coordinate 6.0, centre 5.5 and f = 0.5.
                    texelCenter.x = Mathf.Floor(TexelCoordinate.x - 0.5f) + 0.5f;
                    texelCenter.y = Mathf.Floor(TexelCoordinate.y - 0.5f) + 0.5f;

                    Vector2 f = TexelCoordinate - texelCenter;
                    Vector2 f2 = Vector2.Scale(f,f);
                    Vector2 f3 = Vector2.Scale(f, f2);

                    // Catmull-Rom weights for the four texels around the sample, which sum to one.
                    // At f = 0.5 they are -0.0625, 0.5625, 0.5625 and -0.0625.
                    Vector2 w0   =  f2 - 0.5f * (f3 + f);
                    Vector2 w1   =  1.5f * f3 - 2.5f * f2 + Vector2.one;
                    Vector2 w3   =  0.5f * (f3 - f2);
                    Vector2 w2   =  Vector2.one - w0 - w1 - w3;

                    Vector2 w12  =  w1 + w2;
                    Vector2 w03  =  w0 + w3;

                    // Each pair of weights becomes one bilinear read placed between its two
                    // texels. At f = 0.5, Calcf0 = 1.125 and Calcf1 = -0.125, so texel0 = centre +
                    // 0.125 and texel1 = centre + 0.875.
                    Calcf0.x = w1.x / (w0 + w1).x;
                    Calcf0.y = w1.y / (w0 + w1).y;

                    Calcf1.x = w3.x / (w2 + w3).x;
                    Calcf1.y = w3.y / (w2 + w3).y;

                    Vector2 texel0 = texelCenter - Vector2.one + Calcf0;
                    Vector2 texel1 = texelCenter + Vector2.one + Calcf1;

                    // GetPixelBilinear takes normalised coordinates.
                    texel0 = Vector2.Scale( texel0 , invTextureDimensions);
                    texel1 = Vector2.Scale(texel1, invTextureDimensions);

                    //Nearest Neighbour
                    int x_int = (int)((float)x / (float)destTex.width * texture.width);
                    int y_int = (int)((float)y / (float)destTex.height * texture.height);
                    Color NearestPixel = (Color)m_SourceTextureColors[y_int * texture.width + x_int];
                    // The four weight products sum to (w12.x + w03.x)(w12.y + w03.y) = 1, so this
                    // is the nearest pixel itself, up to Color32 rounding.
                    Color32 NearestNeighbour = (Color32)( (NearestPixel * w12.x * w12.y) +
                                      (NearestPixel * w03.x * w12.y) +
                                      (NearestPixel * w12.x * w03.y) +
                                      (NearestPixel * w03.x * w03.y) );

                    //Bilinear
                    Color col0 = (texture.GetPixelBilinear(texel0.x, texel0.y)) * w12.x * w12.y;
                    Color col1 = (texture.GetPixelBilinear(texel1.x, texel0.y)) * w03.x * w12.y;
                    Color col2 = (texture.GetPixelBilinear(texel0.x, texel1.y)) * w12.x * w03.y;
                    Color col3 = (texture.GetPixelBilinear(texel1.x, texel1.y)) * w03.x * w03.y;

                    Color bicubicSample = col0 + col1 + col2 + col3;

                    // Written in the same y * width order that GetPixels32 returned, so
                    // SetPixels32 puts each pixel back in place.
                    colors[rowStart+x] = (Color32)Color.Lerp(NearestNeighbour, bicubicSample, BLEND_VALUE);
                }
            }
            destTex.SetPixels32(colors);
            // Uploads the new pixels so the returned texture shows them.
            destTex.Apply(false);
            return destTex;
        }
    }
}
