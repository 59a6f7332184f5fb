using System.Collections.Generic;
using NorleRia.Dressup.BI;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Progression;
using NorleRia.Dressup.Requests;
using NorleRia.FameSystem;
using NorleRia.Flow;
using NorleRia.Inventory;
using UnityEngine;

namespace NorleRia.Dressup
{
    /// <summary>
    /// The dress-up of a client's request: the client stands at the character anchor, the
    /// inventory's categories and shelves dress the client, who reacts to each piece put on, and
    /// the request's requirements show how far the outfit meets it. The player's taps are answered
    /// without a state; on NEXT the request is completed and handed on to the boutique, and the
    /// payoff state runs.
    /// </summary>
    public class DressupContext : FlowContext
    {
        #region Constants

        private const string CLIENT_REQUEST_PARAMETER = "CLIENT_REQUEST";
        private const string ACTION_PARAMETER = "ACTION";
        private const string NEXT_ACTION = "NEXT";

        #endregion

        #region Fields

        [SerializeField]
        private Transform m_CharacterAnchor;

        [SerializeField]
        private CategorySelector m_CategorySelector;

        [SerializeField]
        private CategoryButton m_CategoryButtonTemplate;

        [SerializeField]
        private InventoryShelfBuilder m_InventoryBuilder;

        [SerializeField]
        private InventoryBackButton m_InventoryBackButton;

        [SerializeField]
        private DressUpProgressionVisuals m_ProgressionVisuals;

        [SerializeField]
        private DressupSaveState m_SaveState;

        private Character m_Character;

        private bool m_IsCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// The client being dressed.
        /// </summary>
        public Character Character
        {
            get { return m_Character; }
        }

        public DressUpProgression Progression
        {
            get { return m_SaveState.Progression; }
        }

        /// <summary>
        /// No state until NEXT sets the payoff state: the player's taps are answered by the
        /// inventory.
        /// </summary>
        protected override string StartStateId
        {
            get { return null; }
        }

        #endregion

        #region Unity methods

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameEvents.Unregister(DressupEvent.UnlockedTileTapped, this);
            GameEvents.Unregister(DressupEvent.RemoveTileTapped, this);
        }

        #endregion

        #region Flow calls

        /// <summary>
        /// Places the client of the request at the anchor, starts the request's progression and
        /// its telemetry, shows its requirements and builds the inventory's categories.
        /// </summary>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
            ClientRequest request = (ClientRequest)parameters[CLIENT_REQUEST_PARAMETER];
            m_IsCompleted = false;
            m_Character = CharacterManager.Instance.GetCharacter(request.AnchorName);
            m_Character.transform.SetParent(m_CharacterAnchor, false);
            m_Character.transform.localPosition = Vector3.zero;

            m_SaveState.ClientRequest = request;
            m_SaveState.Progression = new DressUpProgression(request, m_Character.PartCache);
            m_SaveState.DressupTelemetry = new DressupTelemetry(m_SaveState.Progression);

            m_ProgressionVisuals.Initialize(Progression, m_Character.PartCache);

            m_CategorySelector.Initialize(m_CategoryButtonTemplate, m_InventoryBuilder, m_InventoryBackButton);

            GameEvents.Register(DressupEvent.UnlockedTileTapped, this);
            GameEvents.Register(DressupEvent.RemoveTileTapped, this);
        }

        /// <summary>
        /// On NEXT the request is completed with the fame the outfit earns, saved, and handed on to
        /// the boutique as CLIENT_REQUEST.
        /// </summary>
        public override void CloseView(Dictionary<string, object> parameters)
        {
            base.CloseView(parameters);

            object action;
            if (!parameters.TryGetValue(ACTION_PARAMETER, out action) || (string)action != NEXT_ACTION)
            {
                return;
            }

            FameManager fame = FameManager.Instance;
            int likes = fame.GetRequestFame(m_SaveState.ClientRequest.RequestData, Progression.GetSoftRequirementTotal());
            int rank = fame.CurrentRank.RankNumber;
            CompletedRequest completedRequest = RequestManager.Instance.OnRequestCompleted(m_SaveState.ClientRequest, likes, out m_IsCompleted);
            if (m_IsCompleted)
            {
                fame.OnRequestCompleted(likes);
                GameEvents.Fire(DressupEvent.OnCompleted, this, likes, fame.CurrentRank.RankNumber > rank);
                parameters[CLIENT_REQUEST_PARAMETER] = completedRequest;
            }
        }

        /// <summary>
        /// The client goes back to the character pool: kept for its anchor, or let go of once its
        /// request is completed.
        /// </summary>
        public override void OnViewClosed()
        {
            base.OnViewClosed();
            if (m_IsCompleted)
            {
                CharacterManager.Instance.ReleaseCharacter(m_Character);
            }
            else
            {
                CharacterManager.Instance.ResetCharacterTransform(m_SaveState.ClientRequest.AnchorName, true, true);
            }
            m_Character = null;
        }

        #endregion

        #region Game events

        /// <summary>
        /// A piece put on: the requirements show it, and the client reacts to how the request's
        /// hard requirements and hashtags stand with it.
        /// </summary>
        private void UnlockedTileTapped(object sender, params object[] args)
        {
            m_ProgressionVisuals.UpdateVisuals();
            ClothingData clothing = (ClothingData)sender;
            m_Character.AnimationComponent.PlayDressUpReaction(Progression.GetHardRequirementCompletion(clothing), Progression.GetSoftRequirementCompletion(clothing), clothing);
        }

        private void RemoveTileTapped(object sender, params object[] args)
        {
            m_ProgressionVisuals.UpdateVisuals();
        }

        #endregion

    }
}
