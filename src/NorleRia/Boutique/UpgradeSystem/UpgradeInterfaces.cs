/*
 * Two contracts for upgrades: one exposes atlas sprites, the other a renderer and material name.
 */
using UnityEngine;

namespace NorleRia.Boutique.UpgradeSystem
{
    public interface ISpriteUpgrade
    {
        System.Collections.Generic.List<AtlasSprite> Sprites { get; }
    }

    public interface IMaterialUpgrade
    {
        Renderer AssetRenderer { get; }
        string MaterialName {  get; }
    }
}
