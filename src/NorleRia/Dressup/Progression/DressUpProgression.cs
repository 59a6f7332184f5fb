using System.Collections.Generic;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Requests;

namespace NorleRia.Dressup.Progression
{
    /// <summary>
    /// How far the worn clothes meet a request: its hard requirements (subtypes the outfit must
    /// hold) and its hashtags (counted once per worn piece that bears them). It reads the
    /// character's clothes as they are now.
    /// </summary>
    public class DressUpProgression
    {
        #region Definitions

        /// <summary>
        /// How the worn clothes meet the request's hard requirements.
        /// </summary>
        public enum eHardRequirementCompletion
        {
            FAIL,
            NEUTRAL,
            SUCCESS,
        }

        /// <summary>
        /// How the worn clothes meet the request's hashtags.
        /// </summary>
        public enum eSoftRequirementCompletion
        {
            FAIL,
            NEUTRAL,
            SUCCESS,
        }

        #endregion

        #region Fields

        private ClientRequest m_Request;

        private CharacterPartCache m_Character;

        #endregion

        #region Constructors

        public DressUpProgression(ClientRequest request, CharacterPartCache character)
        {
            m_Request = request;
            m_Character = character;
        }

        #endregion

        #region Properties

        public ClientRequest Request
        {
            get { return m_Request; }
        }

        /// <summary>
        /// The clothes the client wears now, one per category.
        /// </summary>
        public ICollection<ClothingData> CurrentClothing
        {
            get { return m_Character.CharacterClothing.Values; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Whether a worn piece is of the hard requirement's subtype, e.g. JEANS.
        /// </summary>
        public bool IsHardRequirementMet(string subtype)
        {
            foreach (ClothingData clothing in CurrentClothing)
            {
                if (clothing.GetSubtypes().Contains(subtype))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// How many worn pieces bear the hashtag.
        /// </summary>
        public int GetSoftRequirementCount(string hashtag)
        {
            int count = 0;
            foreach (ClothingData clothing in CurrentClothing)
            {
                if (clothing.Hashtags.Contains(hashtag))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// The request's hashtags the worn pieces bear, each counted once per piece: a request for
        /// CASUAL and CUTE met by a CASUAL CUTE shirt and CASUAL jeans gives 3.
        /// </summary>
        public int GetSoftRequirementTotal()
        {
            int total = 0;
            foreach (string hashtag in m_Request.RequestData.Hashtags)
            {
                total += GetSoftRequirementCount(hashtag);
            }

            return total;
        }

        /// <summary>
        /// How the request's hard requirements stand with a piece put on: SUCCESS when the piece is
        /// of a requested subtype, FAIL when it is of none, NEUTRAL when the request asks for none.
        /// </summary>
        public eHardRequirementCompletion GetHardRequirementCompletion(ClothingData addedClothing)
        {
            List<string> requirements = m_Request.RequestData.Requests;
            return requirements.Count == 0 ? eHardRequirementCompletion.NEUTRAL
                : requirements.Exists(x => addedClothing.GetSubtypes().Contains(x)) ? eHardRequirementCompletion.SUCCESS : eHardRequirementCompletion.FAIL;
        }

        /// <summary>
        /// How the request's hashtags stand with a piece put on: SUCCESS when the piece bears one of
        /// them, FAIL when it bears none, NEUTRAL when the request has none.
        /// </summary>
        public eSoftRequirementCompletion GetSoftRequirementCompletion(ClothingData addedClothing)
        {
            List<string> hashtags = m_Request.RequestData.Hashtags;
            return hashtags.Count == 0 ? eSoftRequirementCompletion.NEUTRAL
                : hashtags.Exists(x => addedClothing.Hashtags.Contains(x)) ? eSoftRequirementCompletion.SUCCESS : eSoftRequirementCompletion.FAIL;
        }

        #endregion
    }
}
