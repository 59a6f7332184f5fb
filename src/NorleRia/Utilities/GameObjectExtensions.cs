using UnityEngine;

namespace NorleRia.Utilities
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Sets the active state of a GameObject and of all its descendants, as Unity did before
        /// version 4.
        /// </summary>
        public static void SetActiveRecursivelyPre4(this GameObject gameObject, bool isActive)
        {
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetActiveRecursivelyPre4(isActive);
            }
            gameObject.SetActive(isActive);
        }
    }
}
