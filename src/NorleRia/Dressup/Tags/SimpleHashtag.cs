using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.Dressup.Tags
{
	/// <summary>
	/// A hashtag shown as plain text, without the icon's sprites and effects.
	/// </summary>
	public class SimpleHashtag : MonoBehaviour
	{
		[SerializeField]
		private LocalizedText m_Text;

		/// <summary>
		/// Shows the hashtag's text; with realign, the text is moved so that its bounds are centred
		/// on this object.
		/// </summary>
		public void SetHashtag(string localizedHashtag, bool realign = true)
		{
			m_Text.UpdateText(TagManager.GetHashtagText(localizedHashtag));
			if (realign)
			{
				m_Text.transform.position -= m_Text.gameObject.GetRendererBounds().center - transform.position;
			}
		}
	}
}
