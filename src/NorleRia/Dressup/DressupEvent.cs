namespace NorleRia.Dressup
{
    /// <summary>
    /// The dress-up screen's game events.
    /// </summary>
    public enum DressupEvent
    {
        CategoryChanged,
        InventoryBack,
        LockedCategoryTapped,
        LockedTileTapped,
        UnlockedTileTapped,
        RemoveTileTapped,
        CharacterClothingReaction,
        OnCompleted,
    }
}
