using System;
using UnityEngine;


namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Temporary class for animating the alpha 
    /// on any game object
    /// </summary>
    [Serializable]
    public class AtlasSpriteHelper : AlphaHelper<AtlasSprite>
    {
    }
}
