/*
 * Drives the offscreen client hints. Initialize hands each hint the client anchors and a scroll
 * callback. The hints then stay hidden until ShowHints lets Update re-evaluate every hint each
 * frame. HideHints stops that polling and hides them, animated unless immediate. A tapped hint
 * scrolls the camera to its client over half a second.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Boutique.Hints
{
    public class HintController : MonoBehaviour
    {
        public const string DEBUG_TAG = "BoutiqueHints";

        const float SCROLL_TIME = 0.5f;

        [SerializeField]
        List<OffscreenHint> m_Hints;

        [SerializeField]
        CameraController m_CameraController;

        bool m_CanShow;

        void Update()
        {
            if (m_CanShow)
            {
                for (int i = 0; i < m_Hints.Count; ++i)
                {
                    m_Hints[i].UpdateHint();
                }
            }
        }

        public void Initialize(List<ClientAnchor> clientAnchors)
        {
            for (int i = 0; i < m_Hints.Count; i++)
            {
                m_Hints[i].Initialize(clientAnchors, OnHintButtonFired);
            }

            HideHints(false);
        }

        public void HideHints(bool immediate = false)
        {
            m_CanShow = false;

            for (int i = 0; i < m_Hints.Count; i++)
            {
                m_Hints[i].Hide(immediate);
            }
        }

        public void ShowHints()
        {
            m_CanShow = true;
        }

        void OnHintButtonFired(Vector3 position)
        {
            m_CameraController.AutoScrollTo(position, SCROLL_TIME);
        }
    }
}
