/*
 * Holds a character's body setup: part names keyed by string, a colour ramp index for each colour
 * ramp part, and a body scale that starts at 1. Both dictionaries are exposed by reference with no
 * setter, so callers fill them in place.
 */
using System.Collections.Generic;
using TelraTia.JsonUtilities;

namespace NorleRia.Dressup.Body
{
	public class CharacterData
	{
		const string BODY_PARTS_KEY = "Body_Parts";
		const string BODY_COLOURS_KEY = "Body_Colours";
		const string BODY_SCALE_KEY = "Body_Scales";

		Dictionary<string, string> m_BodyParts = new Dictionary<string, string>();
		public Dictionary<string, string> BodyParts { get { return m_BodyParts; } }

		Dictionary<CharacterUtilities.eColourRampPart, int> m_BodyColours = new Dictionary<CharacterUtilities.eColourRampPart, int>();
		public Dictionary<CharacterUtilities.eColourRampPart, int> BodyColours { get { return m_BodyColours; } }

		float m_BodyScale = 1;
		public float BodyScale { get { return m_BodyScale; } set { m_BodyScale = value; } }
	}
}
