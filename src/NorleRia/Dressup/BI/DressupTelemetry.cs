/*
 * Gathers player actions during one dress-up session and sends them as a single
 * customer-completion telemetry event. The constructor reads the progression's request and works
 * out which categories were requested and whether any is lockable. It also finds the best hashtag
 * match each category could give, then registers for seven dress-up events. The event handlers
 * increment counters, and OnCompleted turns those counts and the match percentages into strings
 * for Telemetry.CompleteCustomer. Clean unregisters the same seven events.
 */
using System.Collections.Generic;
using NorleRia.BI;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Progression;
using NorleRia.Dressup.Requests;
using System;
using UnityEngine;
using NorleRia.Inventory;
using NorleRia.Purchasing;

namespace NorleRia.Dressup.BI
{
    public class DressupTelemetry : TelemetryTracker
    {
        /// <summary>
        /// Holds the best number of requested hashtags a single unlocked item can match, keyed by
        /// each category's BroadCategory. It is filled once in the constructor and trimmed by
        /// CalculateMaxEarnableHashtags.
        /// </summary>
        private Dictionary<eClothingCategory, int> m_MaxHashtagsPerCategory = new Dictionary<eClothingCategory, int>();
        /// <summary>
        /// Counts unlocked-tile taps per clothing type for the per-category report at completion; a
        /// type never tapped reports "0".
        /// </summary>
        private Dictionary<eClothingCategory, int> m_EquippedClothingCounter = new Dictionary<eClothingCategory, int>();
        private Dictionary<CharacterAnimationComponent.eReaction, int> m_ReactionCounter = new Dictionary<CharacterAnimationComponent.eReaction, int>();
        private RequestData m_CurrentRequest;
        private bool m_HasLockableRequest;
        private DressUpProgression m_CurrentProgression;
        private int m_CategoryChangeCount;
        private int m_CategoryChangeCount_Premium;
        /// <summary>
        /// Counts category changes made from request buttons. This is a subset of
        /// m_CategoryChangeCount, and the difference is reported as the non-request changes.
        /// </summary>
        private int m_CategoryChangeCount_Requests;
        private int m_LockedTileTapCount;
        private int m_UnlockedTileTapCount;
        private int m_RemoveTileTapCount;

        public DressupTelemetry(DressUpProgression progression)
        {
            m_CurrentProgression = progression;
            m_CurrentRequest = progression.Request.RequestData;
            // Request entries whose TagManager category is NONE are dropped, so only clothing
            // requests shape the lockable check and the hashtag maxima.
            List<eClothingCategory> requestCategories = new List<eClothingCategory>();
            for (int i = 0; i < m_CurrentRequest.Requests.Count; i++)
            {
                eClothingCategory category = TagManager.GetClothingCategory(m_CurrentRequest.Requests[i]);
                if (category != eClothingCategory.NONE)
                {
                    requestCategories.Add(category);
                }
            }

            CheckForLockableCategories(requestCategories);
            SetMaxHashtagsPerCategory(requestCategories);

            // Each registration here is undone in Clean; an event added here but not there leaves
            // this tracker registered.
            GameEvents.Register(DressupEvent.CategoryChanged, this);
            GameEvents.Register(DressupEvent.LockedCategoryTapped, this);
            GameEvents.Register(DressupEvent.LockedTileTapped, this);
            GameEvents.Register(DressupEvent.UnlockedTileTapped, this);
            GameEvents.Register(DressupEvent.RemoveTileTapped, this);
            GameEvents.Register(DressupEvent.CharacterClothingReaction, this);
            GameEvents.Register(DressupEvent.OnCompleted, this);
        }

        public override void Clean()
        {
            base.Clean();

            GameEvents.Unregister(DressupEvent.CategoryChanged, this);
            GameEvents.Unregister(DressupEvent.LockedCategoryTapped, this);
            GameEvents.Unregister(DressupEvent.LockedTileTapped, this);
            GameEvents.Unregister(DressupEvent.UnlockedTileTapped, this);
            GameEvents.Unregister(DressupEvent.RemoveTileTapped, this);
            GameEvents.Unregister(DressupEvent.CharacterClothingReaction, this);
            GameEvents.Unregister(DressupEvent.OnCompleted, this);
        }

        /// <summary>
        /// Sets m_HasLockableRequest as soon as one requested category is lockable per
        /// StoreUtilities; the flag stays false for an empty list.
        /// </summary>
        private void CheckForLockableCategories(List<eClothingCategory> requests)
        {
            for (int i = 0; i < requests.Count; i++)
            {
                if (StoreUtilities.IsLockable(requests[i]))
                {
                    m_HasLockableRequest = true;
                    break;
                }
            }
        }

        private void SetMaxHashtagsPerCategory(List<eClothingCategory> requests)
        {
            // The dictionary is cleared first so the maxima reflect only the current request. With
            // no requested hashtags nothing is added, and the earnable total later comes out as 0.
            m_MaxHashtagsPerCategory.Clear();

			if (m_CurrentRequest.Hashtags.Count == 0)
			{
				return;
			}

            // Locked items are skipped below, so they never raise a category's best match.
            HashSet<string> lockedClothing = Singleton<FameSystem.FameManager>.Instance.GetAllLockedClothing();
            HashSet<string> requestedHashtags = new HashSet<string>(m_CurrentRequest.Hashtags);

            for (int i = 0; i < eClothingCategory.ALL.Count; i++)
            {
                eClothingCategory category = eClothingCategory.ALL[i];

                // Dress and top/bottom are treated as alternatives. When the request includes a
                // dress, tops and bottoms are skipped; otherwise the dress is skipped.
                if (category.IsMainClothing)
                {
                    if (requests.Contains(eClothingCategory.DRESS))
                    {
                        if (category.IsBottom || category.IsTop)
                        {
                            continue;
                        }
                    }
                    else if (category == eClothingCategory.DRESS)
                    {
                        continue;
                    }
                }
                else if (category.IsHeadAccessory)
                {
                    // When any head accessory is requested, only the requested head-accessory
                    // categories count. When none is requested, all of them are considered.
                    if (requests.Exists(x => x.IsHeadAccessory) && !requests.Contains(eClothingCategory.ALL[i]))
                    {
                        continue;
                    }
                }

                FindMaxHashtagCount(category, lockedClothing, m_MaxHashtagsPerCategory, requestedHashtags);
            }
        }

        private void FindMaxHashtagCount(eClothingCategory category, HashSet<string> lockedClothing, Dictionary<eClothingCategory, int> maxHashtagsPerCategory, HashSet<string> requestedHashtags)
        {
            // Categories that share a broad key keep the larger best. For example, two categories
            // on one key with best matches of 2 and 3 leave the key at 3.
            eClothingCategory key = category.BroadCategory;
            if (category.IsHeadAccessory)
            {
                // Head accessories are scored against the HAIR catalogue, but the key still comes
                // from the original category.
                category = eClothingCategory.HAIR;
            }

            if (!maxHashtagsPerCategory.ContainsKey(key))
            {
                maxHashtagsPerCategory.Add(key, 0);
            }

            int maxCount = maxHashtagsPerCategory[key];
            List<ClothingData> clothingToChooseFrom = CatalogueManager.Instance.GetClothing(category, true);
            for (int i = 0; i < clothingToChooseFrom.Count; i++)
            {
                if (!lockedClothing.Contains(clothingToChooseFrom[i].ID))
                {
                    // The intersection counts only requested hashtags, so an item tagged [a, b, c]
                    // scores 2 against the requested [b, c, d].
                    HashSet<string> clothingHashtags = new HashSet<string>(clothingToChooseFrom[i].Hashtags);
                    clothingHashtags.IntersectWith(requestedHashtags);

                    maxCount = Mathf.Max(maxCount, clothingHashtags.Count);
                }
            }

            maxHashtagsPerCategory[key] = maxCount;
        }

        private int CalculateMaxEarnableHashtags()
        {
            // Null means the outfit shows no choice yet. The loop stops at the first dress (true)
            // or the first top or bottom item (false), in CurrentClothing order.
            bool? hasDress = null;
            foreach (ClothingData clothing in m_CurrentProgression.CurrentClothing)
            {
                if (clothing.ClothingType == eClothingCategory.DRESS)
                {
                    hasDress = true;
                    break;
                }
                else if (clothing.ClothingType.IsTop || clothing.ClothingType.IsBottom)
                {
                    hasDress = false;
                    break;
                }
            }

            if (hasDress == null)
            {
                int dressCount = m_MaxHashtagsPerCategory.ContainsKey(eClothingCategory.DRESS) ? m_MaxHashtagsPerCategory[eClothingCategory.DRESS] : 0;
                int upperBottomCount = m_MaxHashtagsPerCategory.ContainsKey(eClothingCategory.TOP) ? m_MaxHashtagsPerCategory[eClothingCategory.TOP] : 0;
                upperBottomCount += m_MaxHashtagsPerCategory.ContainsKey(eClothingCategory.BOTTOM) ? m_MaxHashtagsPerCategory[eClothingCategory.BOTTOM] : 0;
                // With neither worn, the larger possible score wins and ties go to top and bottom.
                // For example, DRESS 3 against TOP 1 plus BOTTOM 1 picks the dress.
                hasDress = dressCount > upperBottomCount;
            }

            if (hasDress.Value)
            {
                // Entries are removed from m_MaxHashtagsPerCategory itself, so the losing option
                // is left out of the sum below and stays gone for any later call.
                m_MaxHashtagsPerCategory.Remove(eClothingCategory.TOP);
                m_MaxHashtagsPerCategory.Remove(eClothingCategory.BOTTOM);
            }
            else
            {
                m_MaxHashtagsPerCategory.Remove(eClothingCategory.DRESS);
            }

            int totalCount = 0;
            foreach (int count in m_MaxHashtagsPerCategory.Values)
            {
                totalCount += count;
            }

            return totalCount;
        }

        private void CategoryChanged(object sender, params object[] args)
        {
            m_CategoryChangeCount++;

            // Only CategoryButton senders flagged IsRequestButton count as request changes; other
            // senders add only to the total.
            CategoryButton button = sender as CategoryButton;
            if (button != null && button.IsRequestButton)
            {
                m_CategoryChangeCount_Requests++;
            }
        }

        private void LockedCategoryTapped(object sender, params object[] args)
        {
            m_CategoryChangeCount_Premium++;
        }

        private void LockedTileTapped(object sender, params object[] args)
        {
            m_LockedTileTapCount++;
        }

        private void UnlockedTileTapped(object sender, params object[] args)
        {
            m_UnlockedTileTapCount++;

            // Per-type counts need a ClothingData sender, but any other sender still adds to the
            // total tap count.
            ClothingData data = sender as ClothingData;
            if (data != null)
            {
                if (!m_EquippedClothingCounter.ContainsKey(data.ClothingType))
                {
                    m_EquippedClothingCounter.Add(data.ClothingType, 0);
                }
                m_EquippedClothingCounter[data.ClothingType]++;
            }
        }

        private void RemoveTileTapped(object sender, params object[] args)
        {
            m_RemoveTileTapCount++;
        }

        private void CharacterClothingReaction(object sender, params object[] args)
        {
            // The reaction is read from the first argument. An empty argument list is ignored, and
            // a value that is not a reaction fails the cast.
            if (args.Length > 0)
            {
                CharacterAnimationComponent.eReaction reaction = (CharacterAnimationComponent.eReaction)args[0];
                if (!m_ReactionCounter.ContainsKey(reaction))
                {
                    m_ReactionCounter.Add(reaction, 0);
                }

                m_ReactionCounter[reaction]++;
            }
        }

        private void OnCompleted(object sender, params object[] args)
        {
            int likes = 0;
            bool reachedNewLevel = false;
            // Both args are needed: an int of likes then a bool of a new level reached. Otherwise
            // they stay 0 and false.
            if (args.Length > 1)
            {
                likes = (int)args[0];
                reachedNewLevel = (bool)args[1];
            }

            int hashtagMatchCount = m_CurrentProgression.GetSoftRequirementTotal();
            int hashtagMatchPercent = 0;
            // Example: 3 matched out of 4 requested hashtags gives 75. With no hashtags the
            // percent stays 0 rather than dividing by zero.
            if (m_CurrentRequest.Hashtags.Count > 0)
            {
                hashtagMatchPercent = Mathf.Min(100, Mathf.RoundToInt(100 * (float)hashtagMatchCount / m_CurrentRequest.Hashtags.Count));
            }

            int maxEarnable = 0;
            // Scores the matches against what was actually reachable: 3 matches with 2 earnable
            // gives 150, clamped to 100, and 0 earnable leaves 0.
            int earnableHashtags = CalculateMaxEarnableHashtags();
            if (earnableHashtags > 0)
            {
                maxEarnable = Mathf.Min(100, Mathf.RoundToInt(100 * (float)hashtagMatchCount / earnableHashtags));
            }

            // The items worn beyond one per request entry, none when fewer items are worn than
            // there are requests.
            int overEquippedCount = Mathf.Max(0, m_CurrentProgression.CurrentClothing.Count - m_CurrentRequest.Requests.Count);

            // All values are passed as strings in the positional order of CompleteCustomer's
            // parameters. The lockable flag is lowercased, while reachedNewLevel keeps
            // bool.ToString casing. The non-request category changes are the total minus the
            // request-button changes.
            Telemetry.CompleteCustomer(
                m_CurrentRequest.ClientId,
                RequestManager.Instance.TotalCompleted.ToString(),
                m_HasLockableRequest.ToString().ToLower(),
                likes.ToString(),
                hashtagMatchPercent.ToString(),
                maxEarnable.ToString(),
                GetDuration(),
                m_UnlockedTileTapCount.ToString(),
                GetReactionCount(CharacterAnimationComponent.eReaction.Unhappy),
                GetReactionCount(CharacterAnimationComponent.eReaction.Neutral),
                GetReactionCount(CharacterAnimationComponent.eReaction.Happy),
                m_LockedTileTapCount.ToString(),
                m_CategoryChangeCount_Premium.ToString(),
                m_CategoryChangeCount.ToString(),
                overEquippedCount.ToString(),
                m_RemoveTileTapCount.ToString(),
                reachedNewLevel.ToString(),
                (m_CategoryChangeCount - m_CategoryChangeCount_Requests).ToString(),
                m_CategoryChangeCount_Requests.ToString(),
                GetCategoryCounter(eClothingCategory.SHIRT),
                GetCategoryCounter(eClothingCategory.JUMPER),
                GetCategoryCounter(eClothingCategory.DRESS),
                GetCategoryCounter(eClothingCategory.PANTS),
                GetCategoryCounter(eClothingCategory.SKIRT),
                GetCategoryCounter(eClothingCategory.SHORTS),
                GetCategoryCounter(eClothingCategory.SHOES),
                GetCategoryCounter(eClothingCategory.BOOTS),
                GetCategoryCounter(eClothingCategory.HEELS),
                GetCategoryCounter(eClothingCategory.SOCKS),
                GetCategoryCounter(eClothingCategory.HAT),
                GetCategoryCounter(eClothingCategory.HAIR),
                GetCategoryCounter(eClothingCategory.GLASSES),
                GetCategoryCounter(eClothingCategory.JEWELRY),
                GetCategoryCounter(eClothingCategory.BAG)
            );
        }

        /// <summary>
        /// A reaction that never happened reports "0", so every reaction column always has a value.
        /// </summary>
        private string GetReactionCount(CharacterAnimationComponent.eReaction reaction)
        {
            return m_ReactionCounter.ContainsKey(reaction) ? m_ReactionCounter[reaction].ToString() : "0";
        }

        /// <summary>
        /// A category never tapped reports "0", so every category column always has a value.
        /// </summary>
        private string GetCategoryCounter(eClothingCategory category)
        {
            return m_EquippedClothingCounter.ContainsKey(category) ? m_EquippedClothingCounter[category].ToString() : "0";
        }
    }
}
