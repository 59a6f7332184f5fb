using System.Collections.Generic;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Clothing;
using UnityEngine;

namespace NorleRia.Dressup.Progression
{
    /// <summary>
    /// Shows the progression of a request's dress-up: an icon per hard requirement, chosen once a
    /// worn piece meets it, and a count per hashtag of the pieces that carry it.
    /// </summary>
    public class DressUpProgressionVisuals : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private List<HardRequirementIconVisuals> m_HardRequirementIcons = new List<HardRequirementIconVisuals>();

        [SerializeField]
        private List<SoftRequirementCountVisuals> m_SoftRequirementCounts = new List<SoftRequirementCountVisuals>();

        private DressUpProgression m_Progression;

        private CharacterPartCache m_Character;

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the requirements of the progression's request, for the client being dressed.
        /// </summary>
        public void Initialize(DressUpProgression progression, CharacterPartCache character)
        {
            m_Progression = progression;
            m_Character = character;
            List<string> requirements = progression.Request.RequestData.Requests;
            for (int i = 0; i < m_HardRequirementIcons.Count; i++)
            {
                m_HardRequirementIcons[i].gameObject.SetActive(i < requirements.Count);
                if (i < requirements.Count)
                {
                    m_HardRequirementIcons[i].Initialize(requirements[i]);
                }
            }
            List<string> hashtags = progression.Request.RequestData.Hashtags;
            for (int i = 0; i < m_SoftRequirementCounts.Count; i++)
            {
                m_SoftRequirementCounts[i].gameObject.SetActive(i < hashtags.Count);
                if (i < hashtags.Count)
                {
                    m_SoftRequirementCounts[i].Initialize(hashtags[i], progression.GetSoftRequirementCount(hashtags[i]));
                }
            }
            UpdateVisuals();
        }

        /// <summary>
        /// The requirement visuals show the progression of the outfit as it is now.
        /// </summary>
        public void UpdateVisuals()
        {
            List<string> requirements = m_Progression.Request.RequestData.Requests;
            for (int i = 0; i < requirements.Count && i < m_HardRequirementIcons.Count; i++)
            {
                m_HardRequirementIcons[i].UpdateChosen(m_Progression.IsHardRequirementMet(requirements[i]));
            }
            List<string> hashtags = m_Progression.Request.RequestData.Hashtags;
            for (int i = 0; i < hashtags.Count && i < m_SoftRequirementCounts.Count; i++)
            {
                m_SoftRequirementCounts[i].UpdateCount(m_Progression.GetSoftRequirementCount(hashtags[i]));
            }
        }

        /// <summary>
        /// Debug: dresses the client in a catalogue piece of the first hard requirement not met
        /// yet, as a tap on it in the inventory does.
        /// </summary>
        public void DebugCompleteNext()
        {
            string subtype = m_Progression.Request.RequestData.Requests.Find(x => !m_Progression.IsHardRequirementMet(x));
            ClothingData clothing = subtype == null ? null : CatalogueManager.Instance.GetClothing(TagManager.GetClothingCategory(subtype)).Find(x => x.GetMainSubtype() == subtype);
            if (clothing != null)
            {
                CharacterDressUp.Instance.PutOnClothing(m_Character, clothing);
                GameEvents.Fire(DressupEvent.UnlockedTileTapped, clothing);
            }
        }

        #endregion
    }
}
