namespace NorleRia.Dressup.Clothing
{
    using System.Collections.Generic;

    /// <summary>
    /// The clothing sprites there are to build an item from: every blueprint piece of the
    /// catalogue's items, once each, in name order, with the atlas that holds it.
    /// </summary>
    public static class ClothingMap
    {
        public static string[] SpriteArray
        {
            get { return new List<string>(GetSpriteAtlases().Keys).ToArray(); }
        }

        /// <summary>
        /// The atlas that holds the sprite, or an empty string for a sprite no item uses.
        /// </summary>
        public static string GetAtlas(string spriteId)
        {
            string atlas;
            return GetSpriteAtlases().TryGetValue(spriteId, out atlas) ? atlas : string.Empty;
        }

        private static SortedDictionary<string, string> GetSpriteAtlases()
        {
            var sprites = new SortedDictionary<string, string>();
            foreach (eClothingCategory category in eClothingCategory.ALL)
            {
                foreach (ClothingData data in CatalogueManager.Instance.GetClothing(category))
                {
                    data.BlueprintPieces.ForEach(x => sprites[x.ID] = x.AtlasName);
                }
            }
            return sprites;
        }
    }
}
