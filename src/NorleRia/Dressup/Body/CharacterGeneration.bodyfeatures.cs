#region USING DIRECTIVES

using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using NorleRia.Dressup.Clothing;

#pragma warning disable S2223  // fields shouldn't be public static and mutable

#endregion // USING DIRECTIVES

namespace NorleRia.Dressup.Body
{
	/// <summary>
	/// Handles all the logic for selecting which body parts are currently
	/// visible and size and colour
	/// </summary>
	public static class CharacterGeneration
	{
		/// <summary>
		/// Eye variation mapped to the pupil variations never paired with it.
		/// </summary>
		private static readonly Dictionary<string, HashSet<string>> PUPIL_EYE_EXCEPTIONS = new Dictionary<string, HashSet<string>>()
		{
			{ "V03", new HashSet<string> { "V01" } }
		};

		/// <summary>
		/// Skin ramp mapped to ramps excluded per part. For example, skin 3 never gets dark hair
		/// ramps 4, 6 or 7.
		/// </summary>
		public static readonly Dictionary<int, Dictionary<CharacterUtilities.eColourRampPart, HashSet<int>>> SKIN_COLOUR_RAMP_EXCEPTIONS = new Dictionary<int, Dictionary<CharacterUtilities.eColourRampPart, HashSet<int>>>()
		{
			{ 2, new Dictionary<CharacterUtilities.eColourRampPart, HashSet<int>>()
				{
					{ CharacterUtilities.eColourRampPart.HAIR, new HashSet<int> { 2 } },
					{ CharacterUtilities.eColourRampPart.DARK_HAIR, new HashSet<int> { 7 } }
				}
			},			
			{ 3, new Dictionary<CharacterUtilities.eColourRampPart, HashSet<int>>()
				{
					{ CharacterUtilities.eColourRampPart.DARK_HAIR, new HashSet<int> { 4, 6, 7 } },							
				}
			}
		};

		/// <summary>
		/// Parts whose ramp is chosen after the skin, in this order.
		/// </summary>
		public static readonly List<CharacterUtilities.eColourRampPart> VARIABLE_RAMP_PARTS = new List<CharacterUtilities.eColourRampPart>() { CharacterUtilities.eColourRampPart.HAIR, CharacterUtilities.eColourRampPart.DARK_HAIR, CharacterUtilities.eColourRampPart.EYES };

		/// <summary>
		/// Every feature except HSH gets a random variation, so each feature needs at least one
		/// variation. Colours come after variations, and size comes last.
		/// </summary>
		public static void RandomizeCharacter(CharacterPartCache characterCache)
		{
			List<string> keyArray;
			int variationToChoose;

			foreach(string bodyKey in characterCache.BodyFeatureCache.Keys)
			{
				// hat or hair
				if(IsHatHairPart(bodyKey))
				{
					// HSH is hidden rather than randomized.
					DisableHatHair(characterCache);

					continue;
				}

				// Get all variations
				keyArray = characterCache.BodyFeatureCache[bodyKey].Variations.Keys.ToList();

				variationToChoose = 0;

				if(keyArray.Count > 1)
				{
					// The integer upper bound is exclusive, so any index from 0 to Count - 1 can
					// be chosen.
					variationToChoose = Random.Range(0, keyArray.Count);
				}

				ChangeBodyPartVariation(characterCache, bodyKey, keyArray[variationToChoose]);
			}

			RandomizeColours(characterCache);

			RandomizeCharacterSize(characterCache);
		}

		public static void DisableHatHair(CharacterPartCache characterCache)
		{
			if(characterCache.BodyFeatureCache.ContainsKey("HSH"))
			{
				foreach(string key in characterCache.BodyFeatureCache["HSH"].Variations.Keys)
				{
					ToggleParts(characterCache.BodyFeatureCache["HSH"].Variations[key], false);
				}
			}
		}

		/// <summary>
		/// Unlike RandomizeCharacter, HSH is randomized too and only the skin colour is set; hair
		/// and eye colours keep their current values.
		/// </summary>
		public static void SetMannequin(CharacterPartCache characterCache, int colorRamp)
		{
			foreach(string bodyKey in characterCache.BodyFeatureCache.Keys)
			{
				// Get all variations
				List<string> keyArray = characterCache.BodyFeatureCache[bodyKey].Variations.Keys.ToList();

				int variationToChoose = 0;

				if(keyArray.Count > 1)
				{
					variationToChoose = Random.Range(0, keyArray.Count);
				}

				ChangeBodyPartVariation(characterCache, bodyKey, keyArray[variationToChoose]);
			}

			ChangePartColour(characterCache, CharacterUtilities.eColourRampPart.SKIN, colorRamp);
		}

		// Body features are showing the variations that are available
		// and removing the variations that are not available
		// for example, a character can only have one eye color at a time
		// so if we want to show one eye color, we must remove all others
		public static void ChangeBodyPartVariation(CharacterPartCache characterCache, string partKey, string variationKey, HashSet<string> forcedList = null)
		{
			// Make sure we change everything to uppercase
			partKey = partKey.ToUpper();

			if(string.IsNullOrEmpty(partKey) || string.IsNullOrEmpty(variationKey))
			{
				return;
			}

			// The hair variation is recorded even when the part is not toggled below.
			if(IsHairPart(partKey))
			{
				characterCache.HairVariation = variationKey;
			}

			// Only toggle the part if one of the following are true
			// 1. It's a variable part
			// 2. we specify that it should be forced on via forcedList variable
			if(CharacterUtilities.VARIABLE_PARTS.Contains(partKey) || (forcedList != null && forcedList.Contains(partKey)))
			{
				TogglePartVariation(characterCache, partKey, variationKey);

				if(IsEyePart(partKey))
				{
					// Changing eyes picks a random pupil unless PU is in the forced list. "PU"
					// must exist in the body feature cache, and at least one pupil must remain
					// after the exceptions.
					if((forcedList == null || !forcedList.Contains("PU")))
					{
						List<string> arrayVariations = characterCache.BodyFeatureCache["PU"].Variations.Keys.ToList();

						// Sometimes a certain eye variation does not mesh with a pupil; remove those pupils from the list
						if(PUPIL_EYE_EXCEPTIONS.ContainsKey(variationKey))
						{
							arrayVariations.RemoveAll(x => PUPIL_EYE_EXCEPTIONS[variationKey].Contains(x));
						}

						int randIndex = 0;

						if(arrayVariations.Count > 1)
						{
							randIndex = Random.Range(0, arrayVariations.Count);
						}

						TogglePartVariation(characterCache, "PU", arrayVariations[randIndex]);
					}
				}
			}
		}

		// Hide the parts or show the parts
		public static void ToggleParts(sVariationData variationData, bool shouldShow = false)
		{
			// You can have multiple parts per variation; turn on/off all parts for each variation
			for(int i = 0; i < variationData.VariationPieces.Count; i++)
			{
				// A shown piece has its renderer enabled and animation of the renderer turned off;
				// a hidden piece is the reverse.
				variationData.VariationPieces[i].IsAnimatingRenderer = !shouldShow;

				variationData.VariationPieces[i].IsRendererEnabled = (shouldShow) ? 1 : 0;
			}
		}

		// COLOURS
		public static void RandomizeColours(CharacterPartCache characterCache)
		{
			// Skin determines the rest of the colours
			int skinColour = GetRandomSkinColour();
			// Skin is set first because the options for the other parts depend on it.
			ChangePartColour(characterCache, CharacterUtilities.eColourRampPart.SKIN, skinColour);

			// Set hair, dark hair, and iris colour
			int[] rampOptions;
			int rampIndex;

			for(int i = 0; i < VARIABLE_RAMP_PARTS.Count; i++)
			{
				rampOptions = GetColourOptions(VARIABLE_RAMP_PARTS[i], skinColour);

				// A part with no options keeps its current colour.
				if(rampOptions.Length <= 0)
				{
					Debug.LogWarning("There are no colour ramp options for " + VARIABLE_RAMP_PARTS[i]);
					continue;
				}

				rampIndex = Random.Range(0, rampOptions.Length);

				ChangePartColour(characterCache, VARIABLE_RAMP_PARTS[i], rampOptions[rampIndex]);
			}
		}

		public static int GetRandomSkinColour()
		{
			// The integer upper bound is exclusive. With N skin ramps the result is 2 to N - 1, so
			// ramp 1 is never picked.
			return Random.Range(2, CharacterUtilities.NUMBER_COLOUR_RAMPS_PER_TYPE[CharacterUtilities.eColourRampPart.SKIN]);
		}

		// Sometimes a part colour must match certain skin colours (otherwise they look weird);
		// limit the colour options for that skin tone
		public static int[] GetColourOptions(CharacterUtilities.eColourRampPart part, int skinColour)
		{
			// Candidates run from 1 to N - 1 minus the exceptions. For example, skin 3 and
			// DARK_HAIR with N = 8 gives 1, 2, 3, 5. A part missing from
			// NUMBER_COLOUR_RAMPS_PER_TYPE yields an empty array.
			List<int> keyArray = new List<int>();

			HashSet<int> exceptions = new HashSet<int>();

			if(SKIN_COLOUR_RAMP_EXCEPTIONS.ContainsKey(skinColour))
			{
				if(SKIN_COLOUR_RAMP_EXCEPTIONS[skinColour].ContainsKey(part))
				{
					// This is the shared set from the table. The table has no SKIN entries, so the
					// Add below only touches a local set; a SKIN entry there would get 1 added
					// permanently.
					exceptions = SKIN_COLOUR_RAMP_EXCEPTIONS[skinColour][part];
				}
			}

			// Default colour ramp is "N/A" SO WE WILL USE #1
			if(part == CharacterUtilities.eColourRampPart.SKIN)
			{
				exceptions.Add(1);
			}

			if (CharacterUtilities.NUMBER_COLOUR_RAMPS_PER_TYPE.ContainsKey(part))
			{
				for (int i = 1; i < CharacterUtilities.NUMBER_COLOUR_RAMPS_PER_TYPE[part]; i++)
				{
					if (!exceptions.Contains(i))
					{
						keyArray.Add(i);
					}
				}
			}
			return keyArray.ToArray();
		}

		public static void ChangePartColour(CharacterPartCache characterCache, CharacterUtilities.eColourRampPart part, int colorRamp)
		{
			// The Y position in the ramp colour texture (we prefer to calculate the inverse, so subtract by 1)
			float yPos = 1.0f - CharacterUtilities.GetRampPosition_Y(part, colorRamp);

			Color colorTemp;
			colorTemp = new Color();

			// This character has this type of coloured body part; example: Body, Hair, Dark Hair and Iris
			if(characterCache.ColouredPartsCache.ContainsKey(part))
			{
				for(int i = 0; i < characterCache.ColouredPartsCache[part].GreyscalePieces.Count; i++)
				{
					colorTemp = characterCache.ColouredPartsCache[part].GreyscalePieces[i].color;
					colorTemp.g = yPos;
					characterCache.ColouredPartsCache[part].GreyscalePieces[i].color = colorTemp;
				}

				// Cache colour ramp for each body part
				if(!characterCache.CharacterData.BodyColours.ContainsKey(part))
				{
					characterCache.CharacterData.BodyColours.Add(part, colorRamp);
				}
				characterCache.CharacterData.BodyColours[part] = colorRamp;
			}

			// Change the mouth colour to match skin colour
			if(part == CharacterUtilities.eColourRampPart.SKIN)
			{
				// The mouth uses the skin ramp minus one, so skin 2 gives mouth 1. The recursion
				// stops because MOUTH is not SKIN.
				ChangePartColour(characterCache, CharacterUtilities.eColourRampPart.MOUTH, colorRamp - 1);
			}
		}

		public static void RandomizeCharacterSize(CharacterPartCache characterCache)
		{
			// The float range includes both ends.
			float randomScale = Random.Range(CharacterUtilities.RESIZABLE_PART_MIN_MAX_VALUES.x, CharacterUtilities.RESIZABLE_PART_MIN_MAX_VALUES.y);

			ChangeCharacterSize(characterCache, randomScale);
		}

		public static void ChangeCharacterSize(CharacterPartCache characterCache, float scaleAmount)
		{
			Vector3 newLocalScale = Vector3.one * scaleAmount;
			// Only x and y are scaled; z stays at 1.
			newLocalScale.z = 1.0f;
			characterCache.ResizablePart.localScale = newLocalScale;

			characterCache.CharacterData.BodyScale = scaleAmount;
		}

		public static void RefreshCharacter(CharacterPartCache characterCache)
		{
			// Make a copy of the dictionary; we are not adding a key or removing a key
			Dictionary<string, string> bodyPartsRef = new Dictionary<string, string>(characterCache.CharacterData.BodyParts);

			foreach(KeyValuePair<string, string> bodyPart in bodyPartsRef)
			{
				ChangeBodyPartVariation(characterCache, bodyPart.Key, bodyPart.Value);
			}

			Dictionary<CharacterUtilities.eColourRampPart, int> bodyColoursRef = new Dictionary<CharacterUtilities.eColourRampPart, int>(characterCache.CharacterData.BodyColours);

			foreach(KeyValuePair<CharacterUtilities.eColourRampPart, int> bodyColour in bodyColoursRef)
			{
				ChangePartColour(characterCache, bodyColour.Key, bodyColour.Value);
			}
			ChangeCharacterSize(characterCache, characterCache.CharacterData.BodyScale);
		}

		// PRIVATE METHODS

		private static void TogglePartVariation(CharacterPartCache characterCache, string partKey, string variationKey)
		{
			// An unknown variation hides every variation but is still recorded. An unknown part
			// changes and records nothing.
			if(characterCache.BodyFeatureCache.ContainsKey(partKey))
			{
				foreach(string key in characterCache.BodyFeatureCache[partKey].Variations.Keys)
				{
					// FOUND!
					if(string.Compare(variationKey, key) == 0)
					{
						ToggleParts(characterCache.BodyFeatureCache[partKey].Variations[key], true);
						continue;
					}

					ToggleParts(characterCache.BodyFeatureCache[partKey].Variations[key]);
				}

				characterCache.CharacterData.BodyParts[partKey] = variationKey;
			}
		}

		private static bool IsHatHairPart(string part)
		{
			return string.Compare(part, "HSH") == 0;
		}

		private static bool IsHairPart(string part)
		{
			return string.Compare(part, "HS") == 0;
		}

		private static bool IsEyePart(string part)
		{
			return string.Compare(part, "EY") == 0;
		}
	}
}
