using System;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Class for animating the alpha of a renderer
    /// </summary>
    [Serializable]
    public class RendererHelper : AlphaHelper<Renderer>
    {
    }
}
