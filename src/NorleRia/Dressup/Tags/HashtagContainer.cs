/*
 * Lays out the child hashtag icons left to right inside the BoxCollider's world bounds, starting
 * at the bounds' minimum corner. When an icon would pass the right edge, it wraps to a new row
 * offset in y. A list set while the object is inactive is kept and laid out in OnEnable. Each list
 * is used for one layout and then dropped.
 */
using System.Collections.Generic;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.Dressup.Tags
{
    [RequireComponent(typeof(BoxCollider))]
    public class HashtagContainer : MonoBehaviour
    {
        static readonly Vector3 PADDING = new Vector3(4, 4, 0);
        BoxCollider m_HashtagBounds;
        List<string> m_Hashtags;
        private List<SimpleHashtag> m_HashtagIcons = new List<SimpleHashtag>();

        void Awake()
        {
            m_HashtagBounds = GetComponent<BoxCollider>();
            // Collects inactive icons too, because Disable below hides every icon.
            gameObject.GetComponentsInChildren(true, m_HashtagIcons);
            // Starts with every icon hidden. A list set before the first activation stays pending,
            // so OnEnable lays it out.
            List<string> pendingHashtags = m_Hashtags;
            Disable();
            // Disable nulls m_Hashtags, so a list set before Awake is saved and put back to
            // survive it.
            m_Hashtags = pendingHashtags;
        }

        void OnEnable()
        {
            SetHashtags();
        }

        public void SetHashtags(List<string> hashtags)
        {
            m_Hashtags = hashtags;
            // While inactive the list only waits, and OnEnable picks it up later.
            if (gameObject.activeInHierarchy)
            {
                SetHashtags();
            }
        }

        public void Disable()
        {
            m_Hashtags = null;
            for (int i = 0; i < m_HashtagIcons.Count; i++)
            {
                m_HashtagIcons[i].gameObject.SetActive(false);
            }
        }

        void SetHashtags()
        {
            if (m_Hashtags != null)
            {
                Vector3 currentPos = m_HashtagBounds.bounds.min;

                if (m_HashtagBounds.size.magnitude < 1f)
                {
                    // The error is logged, but the layout still goes ahead.
                    Debug.LogError("Hashtag bounds are too small!");
                }

                var parentScale = transform.lossyScale;
                // Inverse of the world scale, used to turn world offsets into local positions; a
                // lossy scale of (2,2,1) halves x and y.
                parentScale.x = 1 / parentScale.x;
                parentScale.y = 1 / parentScale.y;
                parentScale.z = 1 / parentScale.z;

                for (int i = 0; i < m_HashtagIcons.Count; i++)
                {
                    if (i < m_Hashtags.Count)
                    {
                        m_HashtagIcons[i].gameObject.SetActive(true);
                        m_HashtagIcons[i].SetHashtag(m_Hashtags[i], true);

                        var renderBounds = m_HashtagIcons[i].gameObject.GetRendererBounds();

                        // An icon that would run past the right edge starts a new row one icon
                        // height plus padding further along y, back at the left edge.
                        if ((currentPos.x + renderBounds.size.x) > m_HashtagBounds.bounds.max.x)
                        {
                            currentPos.y += renderBounds.size.y + PADDING.y;
                            currentPos.x = m_HashtagBounds.bounds.min.x;
                        }

                        // The extents are added because icons are placed by their centre. This
                        // conversion to local space allows for scale but not for rotation.
                        m_HashtagIcons[i].transform.localPosition = Vector3.Scale(currentPos - transform.position + renderBounds.extents, parentScale);
                        currentPos.x += renderBounds.size.x + PADDING.x;
                    }
                    else if (m_HashtagIcons[i].gameObject.activeSelf)
                    {
                        m_HashtagIcons[i].gameObject.SetActive(false);
                    }
                }
            }

            // Cleared so that re-enabling the object does not repeat the layout; the icons stay
            // where they were placed.
            m_Hashtags = null;
        }
    }
}
