/*
 * Recursive, depth-first name searches over a transform hierarchy, each starting with the given
 * transform itself. They differ in what counts as a match and in whether a match ends the search
 * below it. Results come back through ref parameters rather than return values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Utility class providing varying methods for transform manipulation.
    /// </summary>
    public class TransformUtilities
    {
        /// <summary>
        /// Adds every transform, the start included, whose name contains both name and "_child";
        /// matches are descended into too. result must not be null.
        /// </summary>
        public static void FindChildByName(Transform parent, ref List<Transform> result, string name)
        {
            if (parent.name.Contains(name) && parent.name.Contains("_child"))
            {
                result.Add(parent);
            }

            for (int i = 0; i < parent.childCount; i++)
            {
                FindChildByName(parent.GetChild(i), ref result, name);
            }
        }

        /// <summary>
        /// Exact matching compares trimmed names. A match stops the descent below it, but sibling
        /// subtrees are still searched, so the last match in depth-first order wins. With children
        /// "Hat_1" and "Hat_2" searched for "Hat", the result is "Hat_2". With no match,
        /// toAssignTransform keeps its value.
        /// </summary>
        public static void FindTransformContainingName(string transformName, Transform currentTransform, ref Transform toAssignTransform, bool exactMatch = false, bool ignoreCase = false)
        {
            bool matching = false;

            if (ignoreCase)
            {
                matching = (exactMatch && currentTransform.name.ToLower().Trim() == transformName.ToLower().Trim()) 
                    || (!exactMatch && currentTransform.name.ToLower().Contains(transformName.ToLower()));
            }
            else
            {
                matching = (exactMatch && currentTransform.name.Trim() == transformName.Trim())
                    || (!exactMatch && currentTransform.name.Contains(transformName));
            }

            if (matching)
            {
                toAssignTransform = currentTransform;
            }
            else
            {
                for (int i = 0; i < currentTransform.childCount; ++i)
                    FindTransformContainingName(transformName, currentTransform.GetChild(i), ref toAssignTransform, exactMatch, ignoreCase);
            }
        }

        /// <summary>
        /// Collects every match, descending into matches as well. Unlike the single search, exact
        /// matching here does not trim. The list is created only on the first match, so it stays
        /// null when nothing matches and null was passed in.
        /// </summary>
        public static void FindAllTransformsContainingName(string transformName, Transform currentTransform, ref List<Transform> transformList, bool exactMatch = false, bool ignoreCase = false)
        {
            bool matching = false;

            if (ignoreCase)
            {
                matching = (exactMatch && currentTransform.name.ToLower() == transformName.ToLower())
                    || (!exactMatch && currentTransform.name.ToLower().Contains(transformName.ToLower()));
            }
            else
            {
                matching = (exactMatch && currentTransform.name == transformName)
                    || (!exactMatch && currentTransform.name.Contains(transformName));
            }

            if (matching)
            {
                if (transformList == null)
                {
                    transformList = new List<Transform>();
                }

                transformList.Add(currentTransform);
            }

            for (int i = 0; i < currentTransform.childCount; i++)
            {
                FindAllTransformsContainingName(transformName, currentTransform.GetChild(i), ref transformList, exactMatch, ignoreCase);
            }
        }
    }
}
