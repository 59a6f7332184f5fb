using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup.Tags
{
	/// <summary>
	/// The tag table: the subtypes of each clothing category, and each hashtag with its text and
	/// highlight colours.
	/// </summary>
	public class TagInfoData
	{
		private const string SUBTYPES_KEY = "SUBTYPES";
		private const string HASHTAGS_KEY = "HASHTAGS";
		private const string ID_KEY = "ID";
		private const string COLOR_KEY = "COLOR";
		private const string HIGHLIGHT_COLOR_KEY = "HIGHLIGHT_COLOR";

		private Dictionary<eTagCategory, List<string>> m_CurrentTags = new Dictionary<eTagCategory, List<string>>();
		private Dictionary<eClothingCategory, List<string>> m_ClothingSubTypes = new Dictionary<eClothingCategory, List<string>>();
		private Dictionary<string, Color> m_HashtagColors = new Dictionary<string, Color>();
		private Dictionary<string, Color> m_HashtagHighlightColors = new Dictionary<string, Color>();

		/// <summary>
		/// Every subtype and every hashtag of the table, by tag category.
		/// </summary>
		public Dictionary<eTagCategory, List<string>> CurrentTags { get { return m_CurrentTags; } }

		public Dictionary<eClothingCategory, List<string>> ClothingSubTypes { get { return m_ClothingSubTypes; } }

		/// <summary>
		/// The invariant hashtags, in the table's order.
		/// </summary>
		public List<string> AllHashtags { get { return m_CurrentTags[eTagCategory.HASHTAG]; } }

		/// <summary>
		/// Reads the table: SUBTYPES maps a clothing category to its subtypes, HASHTAGS lists each
		/// hashtag's ID and its colours as hexadecimal RRGGBB.
		/// </summary>
		public void Deserialize(Hashtable data)
		{
			m_CurrentTags[eTagCategory.SUBTYPE] = new List<string>();
			m_CurrentTags[eTagCategory.HASHTAG] = new List<string>();

			foreach (DictionaryEntry subtypes in (data[SUBTYPES_KEY] as Hashtable) ?? new Hashtable())
			{
				List<string> list = new List<string>();
				foreach (object subtype in (ArrayList)subtypes.Value)
				{
					list.Add(subtype.ToString());
				}
				m_ClothingSubTypes[(string)subtypes.Key] = list;
				m_CurrentTags[eTagCategory.SUBTYPE].AddRange(list);
			}

			foreach (Hashtable hashtag in (data[HASHTAGS_KEY] as ArrayList) ?? new ArrayList())
			{
				string id = hashtag[ID_KEY].ToString();
				m_CurrentTags[eTagCategory.HASHTAG].Add(id);
				m_HashtagColors[id] = ParseColor(hashtag[COLOR_KEY]);
				m_HashtagHighlightColors[id] = ParseColor(hashtag[HIGHLIGHT_COLOR_KEY]);
			}
		}

		/// <summary>
		/// White for a hashtag that is not in the table.
		/// </summary>
		public Color GetHashtagColor(string hashtag)
		{
			return m_HashtagColors.ContainsKey(hashtag) ? m_HashtagColors[hashtag] : Color.white;
		}

		/// <summary>
		/// White for a hashtag that is not in the table.
		/// </summary>
		public Color GetHashtagHighlightColor(string hashtag)
		{
			return m_HashtagHighlightColors.ContainsKey(hashtag) ? m_HashtagHighlightColors[hashtag] : Color.white;
		}

		private static Color ParseColor(object hex)
		{
			if (hex == null)
			{
				return Color.white;
			}
			int rgb = Convert.ToInt32(hex.ToString().TrimStart('#'), 16);
			return new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
		}
	}
}
