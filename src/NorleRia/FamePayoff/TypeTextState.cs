/*
 * Types out the text already in a payoff's TextMesh over time, then hands the payoff on to
 * PAYOFF_HASHTAG. Before OnBegin, the context passes the TextMesh and a callback through
 * Initialize's parameters. OnBegin builds a typewriter from the mesh's current text, this object's
 * Update advances it each frame, and OnTextTyped ends the state. SkipState asks the typewriter to
 * finish at once.
 */
using System;
using System.Collections.Generic;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.FamePayoff
{
    /// <summary>
    /// Types the client's message into the post, then has the mention recoloured; the hashtags
    /// follow.
    /// </summary>
    public class TypeTextState : FamePayoffState
    {
        public const string TEXT_MESH_PARAMETER = "TEXT_MESH_PARAMETER";
        public const string AT_SYMBOL_CALLBACK_PARAMETER = "AT_SYMBOL_CALLBACK_PARAMETER";

        /// <summary>
        /// One met hashtag of the payoff: where it stands in the post, its icon and the fame it adds.
        /// </summary>
        public struct sHashtagPayoffValues
        {
            public Transform m_HashtagAnchor;
            public int m_FameAmount;
            public HashtagIcon m_HashtagIcon;
        }

        #region Fields

        [SerializeField]
        private float m_CharactersPerSecond = 40f;

        private TextMesh m_TextMesh;
        private Action m_OnTextTyped;
        private TextTypewriterEffect m_Typewriter;

        #endregion

        #region Unity methods

        private void Update()
        {
            if (m_Typewriter != null)
            {
                m_Typewriter.UpdateText();
            }
        }

        #endregion

        #region State overrides

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
            // A missing key leaves the field as it was, and a value of the wrong type becomes null
            // through the as cast.
            if (parameters.ContainsKey(TEXT_MESH_PARAMETER))
            {
                m_TextMesh = parameters[TEXT_MESH_PARAMETER] as TextMesh;
            }
            if (parameters.ContainsKey(AT_SYMBOL_CALLBACK_PARAMETER))
            {
                m_OnTextTyped = parameters[AT_SYMBOL_CALLBACK_PARAMETER] as Action;
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // With no TextMesh there is nothing to type, so the state finishes at once and the
            // callback still runs.
            if (m_TextMesh == null)
            {
                OnTextTyped();
                return;
            }
            // OnTextTyped is handed to the typewriter for both of its callbacks, so the state ends
            // the same way whichever of them fires.
            m_Typewriter = new TextTypewriterEffect(m_TextMesh.text, m_TextMesh, m_CharactersPerSecond, OnTextTyped, OnTextTyped);
            m_Typewriter.ShowText();
        }

        public override string GetNextStateId()
        {
            return eFamePayoffStateId.PAYOFF_HASHTAG;
        }

        public override void SkipState()
        {
            if (m_Typewriter != null)
            {
                m_Typewriter.Skip(true);
            }
        }

        #endregion

        #region Private methods

        private void OnTextTyped()
        {
            // Cleared first, so Update stops driving the typewriter and a later SkipState does
            // nothing.
            m_Typewriter = null;
            if (m_OnTextTyped != null)
            {
                m_OnTextTyped();
            }
            m_IsDone = true;
        }

        #endregion
    }
}
