/*
 * Holds the naming codes, lookup tables and small helpers used to read character and clothing part
 * names and to find colour-ramp cells. Part names are split on the underscore, and two-letter
 * codes map to broad clothing categories in both directions. Ramp parts are turned into normalized
 * X/Y coordinates from their order and their per-part ramp counts. All state is static and is only
 * read after type initialization.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup
{

	public static class CharacterUtilities
	{
		public const string CHARACTER_PREFAB_PATH = "Prefabs/Character/Character";

		public const string PART_CHARACTER = "P";
		public const string PART_VARIATION_CHARACTER = "V";
		public const char SUBDIVISION_CHAR = '_';
		public const string CHILD_NAME_ENDING = "child";
		public const char GREYSCALE_CHAR = 'G';
		public const string DARK_HAIR_CHAR = "D";
		public const char WILDCARD_CHARACTER = '*';
		private const string UNDERWEAR_PREFIX = "UD";
		public const string RESIZE_ANCHOR_NAME = "Resize_child";

		public enum eColourRampPart
		{
			SKIN,
			EYES,
			HAIR,
			DARK_HAIR,
			MOUTH
		}

		public static readonly Vector3 NON_GREYSCALE_SPRITE_OFFSET = new Vector3(0f, 0f, -0.0005f);
		public const string NON_GREYSCALE_SPRITE_NAME = "{0}_NonGreyscale";

		public const string PATTERN_ONLY_ANCHORS = "Texture";

		public const string HAIR_STYLE_KEY = "HS";
		public const string HAT_HAIR_KEY = "HSH"; // because HSH was available
		public const string EYE_KEY = "EY";
		public const string PUPIL_KEY = "PU";

		public static readonly HashSet<string> VARIABLE_PARTS = new HashSet<string>()
		{
			HAIR_STYLE_KEY, EYE_KEY
		};

		public const string SHADOW_KEY = "Shadow";
		/// <summary>
		/// Holds the upper-cased shadow key, so lookups must use upper-case names; a name spelled
		/// exactly as SHADOW_KEY would not match.
		/// </summary>
		public static readonly HashSet<string> SHADOW_FORCED_LIST = new HashSet<string>() { SHADOW_KEY.ToUpper() };
		
		/// <summary>
		/// Keys are the two-letter codes that the part selection state matches as sprite-name
		/// prefixes, and values are broad categories. ENUM_TO_PUPPET_CLOTHING_TYPE below must stay
		/// its exact inverse.
		/// </summary>
		public static readonly Dictionary<string, eClothingCategory> PUPPET_CLOTHING_TYPE_TO_ENUM = new Dictionary<string, eClothingCategory>()
		{
			{"TO", eClothingCategory.TOP},
			{"BO", eClothingCategory.BOTTOM},
			{"DR", eClothingCategory.DRESS},
			{"SH", eClothingCategory.FOOT},
			{"AC", eClothingCategory.HAIR}, // because the accessory type is 'hair'
			{"SO", eClothingCategory.SOCKS},
			{"HT", eClothingCategory.HAT},
			{"BA", eClothingCategory.BAG},
			{"GL", eClothingCategory.GLASSES},
			{"JW", eClothingCategory.JEWELRY}
		};

		public static readonly Dictionary<eClothingCategory, string> ENUM_TO_PUPPET_CLOTHING_TYPE = new Dictionary<eClothingCategory, string>()
		{
			{eClothingCategory.TOP, "TO"},
			{eClothingCategory.BOTTOM, "BO"},
			{eClothingCategory.DRESS, "DR"},
			{eClothingCategory.FOOT, "SH"},
			{eClothingCategory.HAIR, "AC"}, // because the accessory type is 'hair'
			{eClothingCategory.SOCKS, "SO"},
			{eClothingCategory.HAT, "HT"},
			{eClothingCategory.BAG, "BA"},
			{eClothingCategory.GLASSES, "GL"},
			{eClothingCategory.JEWELRY, "JW"}
		};

		public static readonly Dictionary<string, eClothingCategory[]> UNDERWEAR_PART_TO_CLOTHING_TYPE = new Dictionary<string, eClothingCategory[]>()
		{
			{"P01", new eClothingCategory[] {eClothingCategory.DRESS, eClothingCategory.BOTTOM}},
			{"P02", new eClothingCategory[] {eClothingCategory.DRESS, eClothingCategory.TOP}},
			{"P03", new eClothingCategory[] {eClothingCategory.DRESS, eClothingCategory.BOTTOM}},
			{"P05", new eClothingCategory[] {eClothingCategory.DRESS, eClothingCategory.BOTTOM}},
			{"P07", new eClothingCategory[] {eClothingCategory.DRESS, eClothingCategory.BOTTOM}}
		};

		/// <summary>
		/// GetRampPosition_Y divides by these counts, so each must stay above zero.
		/// </summary>
		public static readonly Dictionary<eColourRampPart, int> NUMBER_COLOUR_RAMPS_PER_TYPE = new Dictionary<eColourRampPart, int>()
		{
			{eColourRampPart.SKIN, 5},
			{eColourRampPart.HAIR, 10},
			{eColourRampPart.DARK_HAIR, 7},
			{eColourRampPart.EYES, 6},
			{eColourRampPart.MOUTH, 4}
		};

		public static readonly Dictionary<string, eColourRampPart> NAME_TO_COLOUR_RAMP_PART = new Dictionary<string, eColourRampPart>()
		{
			{"S", eColourRampPart.SKIN},
			{"H", eColourRampPart.HAIR},
			{"D", eColourRampPart.DARK_HAIR},
			{"E", eColourRampPart.EYES},
			{"M", eColourRampPart.MOUTH}
		};

		/// <summary>
		/// Sets each part's column for GetRampPosition_X; reordering it moves every part's X
		/// coordinate.
		/// </summary>
		private static readonly List<eColourRampPart> ORDER_RAMP_LIST = new List<eColourRampPart>()
		{
			eColourRampPart.SKIN,
			eColourRampPart.HAIR,
			eColourRampPart.DARK_HAIR,
			eColourRampPart.EYES,
			eColourRampPart.MOUTH
		};

		/// <summary>
		/// X holds the minimum scale and Y holds the maximum.
		/// </summary>
		public static readonly Vector2 RESIZABLE_PART_MIN_MAX_VALUES = new Vector2(.95f, 1.05f);

		public static int ColorRampCount { get { return ORDER_RAMP_LIST.Count; } }

		public static float GetRampPosition_X(eColourRampPart partId)
		{
			// Returns the left edge of the part's column plus a small inset. MOUTH is at index 4
			// of 5, which gives 4/5 + 0.001 = 0.801, and SKIN gives 0.001. A part missing from the
			// list gets index -1, which Clamp01 raises to 0, so it shares SKIN's value.
			int orderIndex = ORDER_RAMP_LIST.IndexOf(partId);
			return Mathf.Clamp01((float)orderIndex / ORDER_RAMP_LIST.Count) + 0.001f;
		}

		public static float GetRampPosition_Y(eColourRampPart partId, int index)
		{
			if (NUMBER_COLOUR_RAMPS_PER_TYPE.ContainsKey(partId))
			{
				// Returns the centre of row index within the part's ramp count: HAIR has 10 ramps,
				// so index 3 gives 3/10 + 0.5/10 = 0.35. The index is not range-checked, and parts
				// without a count yield 0.
				return index / (float)NUMBER_COLOUR_RAMPS_PER_TYPE[partId] + 0.5f / NUMBER_COLOUR_RAMPS_PER_TYPE[partId];
			}
			else
			{
				return 0.0f;
			}
		}

		public static string[] SubdivideName(string name)
		{
			// Splits on every underscore, so "A_B_C" gives three pieces and a name with no
			// underscore gives one.
			return name.Split(SUBDIVISION_CHAR);
		}

		public static bool CheckIfClothes(string type)
		{
			if (PUPPET_CLOTHING_TYPE_TO_ENUM.ContainsKey(type))
			{
				return true;
			}
			return false;
		}

		public static bool CheckIfUnderwear(string type)
		{
			// True only when type compares equal to "UD" as a whole; longer names that merely
			// start with it return false.
			return UNDERWEAR_PREFIX.CompareTo(type) == 0;
		}

		/// <summary>
		/// Converts a part name into a number.
		/// E.g. P100 converts to 100
		/// </summary>
		/// <param name="partName"></param>
		/// <returns></returns>
		public static int PartNumFromPartName(string partName)
		{
			// Drops the first character and parses the rest. An empty name throws on Substring,
			// and a non-numeric remainder throws FormatException.
			partName = partName.Substring(1);
			return System.Convert.ToInt32(partName);
		}
	}
}
