/*
 * Fills one post layout's labels from a CompletedRequest. Awake caches the message TextMesh, and
 * SetData does nothing if that cache is missing. For a feed post it also points the back buttons
 * at CLOSE, shows the likes, places hashtag icons and colours the at-mention. For a payoff it
 * leaves the message as set, and the view recolours it later through SetAtSymbolColor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorleRia.Dressup.Requests;
using NorleRia.Utilities;

public class SetPostData : MonoBehaviour {

    private const string DATE_FORMAT = "MM-dd-yyyy";
    /// <summary>
    /// Unity rich-text colour tag; the first slot takes a hex colour, the second the text.
    /// </summary>
    private const string COLOR_TEXT_FORMAT = "<color=#{0}>{1}</color>";
    private const string AT_SEARCH_STRING = "@NorleRia";

    [SerializeField] BoundedText m_ClientName;
    [Space] [SerializeField] BoundedText m_ClientCity;
    [SerializeField] BoundedText m_PhotoDate;
    [SerializeField] BoundedText m_Likes;
    [SerializeField] LocalizedText m_DownloadText;

    [SerializeField] List<HashtagIcon> m_HashtagIcons;

    [Space] [SerializeField] List<ActionUIButton> m_BackButtons;

    [Space][Header("Client Message")]
    [SerializeField] BoundedText m_ClientMessage;
    TextMesh m_ClientMessageTextMesh;
    [SerializeField] Color m_AtSymbolColour;

    public TextMesh MessageTextMesh
    {
        get { return m_ClientMessageTextMesh; }
    }

    // Use this for initialization
    void Awake()
    {
        m_ClientMessageTextMesh = m_ClientMessage.GetComponent<TextMesh>();
    }

    public void SetData(CompletedRequest data, bool isPayoff)
    {
        if(m_ClientMessageTextMesh == null)
        {
            return;
        }

        m_ClientName.UpdateText(data.Name);
        m_ClientCity.UpdateText(data.CityName);
        // DateTime.Parse throws if PhotoDate cannot be parsed, and the result is shown as
        // month-day-year.
        m_PhotoDate.UpdateText(DateTime.Parse(data.PhotoDate).ToString(DATE_FORMAT));
        m_DownloadText.RefreshText();
        string narrative = data.GetNarrative(RequestData.eNarrativeState.OUT, true);
        m_ClientMessage.UpdateText(narrative);
        narrative = m_ClientMessage.CurrentText;
        m_ClientMessage.enabled = false;


        if (!isPayoff)
        {
            foreach (ActionUIButton button in m_BackButtons)
            {
                button.m_ActionKey = "CLOSE";
            }

            m_Likes.UpdateText(data.TotalLikes.ToString());
            TextMesh textMesh = m_ClientMessage.GetComponent<TextMesh>();

            if (m_HashtagIcons.Count > 0)
            {
                Dictionary<int, int> storedDynamicIndices = new Dictionary<int, int>();
                // EnableHashtag is passed in, so each hashtag found shows the matching icon's
                // parent object.
                textMesh.text = HashtagTextPositionUtilities.SetHashtagPositions(textMesh, true, storedDynamicIndices, m_HashtagIcons, EnableHashtag);
            }

            SetAtSymbolColor(textMesh.text);
        }
    }

    public void SetAtSymbolColor(string message)
    {
        // Wraps every occurrence of AT_SEARCH_STRING in a colour tag built from m_AtSymbolColour.
        m_ClientMessageTextMesh.text = message.Replace(AT_SEARCH_STRING, String.Format(COLOR_TEXT_FORMAT, m_AtSymbolColour.ToHex(), AT_SEARCH_STRING));
    }

    void EnableHashtag(string hashtag)
    {
        // The first icon that reports a match is used; with no match only an error is logged.
        HashtagIcon icon = m_HashtagIcons.Find(x => x.IsMatchingIcon(hashtag));
        if (icon != null)
        {
            icon.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("Could not find matching icon for " + hashtag);
        }
    }
}
