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

        /// <summary>
        /// The bounds of every renderer on the GameObject and its active children; empty bounds at
        /// its position when it has none.
        /// </summary>
        public static Bounds GetRendererBounds(this GameObject gameObject)
        {
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            Bounds bounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds(gameObject.transform.position, Vector3.zero);
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            return bounds;
        }
    }
}
