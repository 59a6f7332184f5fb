/*
 * A scroll list data item extended with a SocialPost reference.
 */
using NorleRia.SocialFeed;
using UnityEngine;

public class SocialPostDataItem : ScrollDataItem
{
    public SocialPost m_SocialPost;
}
