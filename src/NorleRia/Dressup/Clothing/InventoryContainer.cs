namespace NorleRia.Dressup.Clothing
{
    /// <summary>
    /// What the inventory's containers show with their clothing.
    /// </summary>
    public static class InventoryContainer
    {
        #region Properties

        /// <summary>
        /// Debug: the containers show the id of their clothing.
        /// </summary>
        public static bool DisplayClothingNames { get; set; }

        #endregion
    }
}
