using System;
using System.Collections.Generic;

using NorleRia.Dressup;

using UnityEngine;

namespace NorleRia.Utilities
{
	/// <summary>
	/// Helper methods for setting sprites data from a clothing category.
	/// </summary>
	public static class ColorRampClothingCategory
	{
		#region Private Member Data
		/// <summary>
		/// Order clothing ramps are used in.
		/// </summary>
		private static readonly List<eClothingCategory> RAMP_ORDER = new List<eClothingCategory>(eClothingCategory.ALL);

		/// <summary>
		/// Number of color ramps is:
		/// - Index 0 is background
		/// - Index 1 is locked sprite
		/// - RAMP_ORDER.Count for up state,
		/// - RAMP_ORDER.Count for down state,
		/// - Last index is no colour.
		/// </summary>
		private static readonly float COLOUR_RAMP_COUNT = (RAMP_ORDER.Count*2f)+(BUTTON_START_INDEX+1);

		/// <summary>
		/// Half ramp size used to choose color in centre of ramp
		/// </summary>
		private static readonly float RAMP_CENTRE_OFFSET = 1f / COLOUR_RAMP_COUNT / 2f;

		/// <summary>
		/// The ramp index of no sprite
		/// </summary>
		private static readonly int NON_INDEX = (int)COLOUR_RAMP_COUNT - 1;

		/// <summary>
		/// Index of background ramp.
		/// </summary>
		private const int BACKGROUND_RAMP_INDEX = 0;

		/// <summary>
		/// Index of locked sprite.
		/// </summary>
		private const int LOCKED_RAMP_INDEX = 1;

		/// <summary>
		/// Beginning of ramp indexes for button's up state.
		/// Down state ramp index = up index + RAMP_ORDER.Count
		/// </summary>
		private const int BUTTON_START_INDEX = 2;

		/// <summary>
		/// The tag used to mark a sprite that is not part of any clothing category
		/// </summary>
		private const string NONE_TAG = "ColourRampNONE";

		/// <summary>
		/// The tag used to mark a sprite whose color should be ignored
		/// </summary>
		private const string IGNORE_TAG = "ColourRampIgnore";
		#endregion

		#region Public Interface
		/// <summary>
		/// Sets the provided sprites to the background ramp colour.
		/// </summary>
		/// <param name="sprites">Sprites.</param>
		public static void SetBackgroundColour(List<AtlasSprite> sprites)
		{
			// Each entry goes to SetSpriteColour, which dereferences it, so the list must hold no
			// null sprites.
			for(int i = 0; i < sprites.Count; i++)
			{
				SetSpriteColour(sprites[i], BACKGROUND_RAMP_INDEX);
			}
		}

		/// <summary>
		/// Sets the provided sprite to the background ramp colour.
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		public static void SetBackgroundColour(AtlasSprite sprite)
		{
			SetSpriteColour(sprite, BACKGROUND_RAMP_INDEX);
		}

		/// <summary>
		/// Sets the provided sprites to the locked sprite ramp colour.
		/// </summary>
		/// <param name="sprites">Sprites.</param>
		public static void SetLockedSpriteColour(List<AtlasSprite> sprites)
		{
			for(int i = 0; i < sprites.Count; i++)
			{
				// None tag gets no color
				if (sprites[i].CompareTag(NONE_TAG))
				{
					// Sprites tagged as none get the no-colour slot whatever category the caller
					// asked for.
					SetButtonColour(sprites[i], eClothingCategory.NONE, false);
				}
				else
				{
					SetSpriteColour(sprites[i], LOCKED_RAMP_INDEX);
				}
			}
		}

		/// <summary>
		/// Sets the provided sprite to the locked sprite ramp colour.
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		public static void SetLockedSpriteColour(AtlasSprite sprite)
		{
			SetSpriteColour(sprite, LOCKED_RAMP_INDEX);
		}

		/// <summary>
		/// Sets the provided sprites to the provided category's button ramp colour.
		/// </summary>
		/// <param name="sprites">Sprites.</param>
		/// <param name="category">Category.</param>
		/// <param name="downState">If set to <c>true</c> down state.</param>
		public static void SetButtonColour(List<AtlasSprite> sprites, eClothingCategory category, bool downState = false)
		{
			for(int i = 0; i < sprites.Count; i++)
			{
				// None tag gets no color
				if (sprites[i].CompareTag(NONE_TAG))
				{
					SetButtonColour(sprites[i], eClothingCategory.NONE, false);
				}
				else 
				{
					SetButtonColour(sprites[i], category, downState);
				}
			}
		}

		/// <summary>
		/// Sets the provided sprite to the provided category's button ramp colour.
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		/// <param name="category">Category.</param>
		/// <param name="downState">If set to <c>true</c> down state.</param>
		public static void SetButtonColour(AtlasSprite sprite, eClothingCategory category, bool downState = false)
		{
			// Null sprites are skipped without effect here.
			if(sprite != null)
			{
				// Special case for none category which has no sprites
				if (category == eClothingCategory.NONE)
				{
					SetSpriteColour(sprite, NON_INDEX);
				}
				else
				{
					// RAMP_ORDER copies eClothingCategory.ALL, so the up-state slot is the
					// category's position in that list plus BUTTON_START_INDEX.
					int index = RAMP_ORDER.IndexOf(category);
					if (index >= 0)
					{
						// Down state color index is RAMP_ORDER.Count away from up state index
						if (downState)
						{
							// With 5 categories, the third category (position 2) maps to up slot 4
							// and down slot 9.
							index += RAMP_ORDER.Count;
						}

						SetSpriteColour(sprite, index + BUTTON_START_INDEX);
					}
					// If index isn't found set to no color
					else
					{
						SetSpriteColour(sprite, NON_INDEX);
					}
				}
			}
		}

		/// <summary>
		/// Clears the sprite color.
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		public static void ClearSpriteColor(AtlasSprite sprite)
		{
			SetSpriteColour(sprite, NON_INDEX);
		}

		/// <summary>
		/// Sets the button G values.
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		/// <param name="colorRampIndex">Color ramp index.</param>
		private static void SetSpriteColour(AtlasSprite sprite, int colorRampIndex)
		{
			// Ignore sprites marked with ignore tag
			if (sprite.CompareTag(IGNORE_TAG))
			{
				// Ignored sprites keep whatever colour they already had.
				return;
			}

			// Only green carries the ramp index; red and blue stay 0 and alpha stays 1 from
			// Color.black.
			Color color = Color.black;
			// Picks the centre of slot i among COLOUR_RAMP_COUNT equal slots. With 5 categories
			// COLOUR_RAMP_COUNT is 13, so index 2 gives 2/13 + 1/26 ≈ 0.192 and NON_INDEX 12 gives
			// ≈ 0.962. The static fields depend on their declaration order, since RAMP_ORDER must
			// be filled before COLOUR_RAMP_COUNT reads it.
			color.g = ((colorRampIndex / COLOUR_RAMP_COUNT) + RAMP_CENTRE_OFFSET);
			sprite.color = color;
		}
		#endregion
	}
}
