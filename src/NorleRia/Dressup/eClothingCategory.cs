/*
 * Defines clothing categories as static instances of a type-safe enum. These are the broad
 * categories TOP, BOTTOM and FOOT, the specific kinds that fall under them, and standalone kinds
 * such as DRESS or HAT. Private sets group the specific kinds and back the Is* properties, and
 * GetBroadCategory folds a specific kind into its broad one. Implicit conversions let strings and
 * categories stand in for each other, and GetLocalizedKey turns a name into a category or
 * subcategory localization key.
 */
using System;
using System.Collections.Generic;

namespace NorleRia.Dressup
{
	/// <summary>
	/// Holder of all clothing category names.
	/// </summary>
	public class eClothingCategory : TypeSafeEnum 
	{
		private const string FORMAT_SUBCATEGORY_KEY = "SUBCAT_{0}";
		private const string FORMAT_CATEGORY_KEY = "CAT_{0}"; 

		public static readonly eClothingCategory NONE = new eClothingCategory();

		public static readonly eClothingCategory 
			TOP = new eClothingCategory(),
			JUMPER = new eClothingCategory(), 
			SHIRT = new eClothingCategory();
		public static readonly eClothingCategory 
			BOTTOM = new eClothingCategory(),
			PANTS = new eClothingCategory(), 
			SHORTS = new eClothingCategory(), 
			SKIRT = new eClothingCategory();
		public static readonly eClothingCategory DRESS = new eClothingCategory();
		public static readonly eClothingCategory 
			FOOT = new eClothingCategory(),
			BOOTS = new eClothingCategory(),
			HEELS = new eClothingCategory(),
			SHOES = new eClothingCategory();
		public static readonly eClothingCategory HAT = new eClothingCategory();
		public static readonly eClothingCategory HAIR = new eClothingCategory();
		public static readonly eClothingCategory JEWELRY = new eClothingCategory();
		public static readonly eClothingCategory BAG = new eClothingCategory();
		public static readonly eClothingCategory GLASSES = new eClothingCategory();
		public static readonly eClothingCategory SOCKS = new eClothingCategory();
		/// <summary>
		/// Lists the selectable kinds; NONE and the broad TOP, BOTTOM and FOOT are left out.
		/// </summary>
		public static readonly List<eClothingCategory> ALL = new List<eClothingCategory>() { 
			SHIRT, JUMPER, DRESS, 
			PANTS, SHORTS, SKIRT, 
			SHOES, BOOTS, HEELS, 
			HAIR, JEWELRY, HAT, SOCKS,
			GLASSES, BAG
		};

		#region These are used to define various collections of the main clothing categories

		/// <summary>
		/// Static initializers run in textual order, so these sets must stay below the instances
		/// they list, or they would hold nulls.
		/// </summary>
		private static readonly HashSet<eClothingCategory> TOPS = new HashSet<eClothingCategory>() { SHIRT, JUMPER };
		public static readonly List<eClothingCategory> ALL_TOPS = new List<eClothingCategory>(TOPS);
		private static readonly HashSet<eClothingCategory> BOTTOMS = new HashSet<eClothingCategory>() { PANTS, SKIRT, SHORTS };
		public static readonly List<eClothingCategory> ALL_BOTTOMS = new List<eClothingCategory>(BOTTOMS);
		private static readonly HashSet<eClothingCategory> FEET = new HashSet<eClothingCategory>() { SHOES, BOOTS, HEELS };
		public static readonly List<eClothingCategory> ALL_FEET = new List<eClothingCategory>(FEET);
		/// <summary>
		/// Includes the broad TOP and BOTTOM but no footwear.
		/// </summary>
		private static readonly HashSet<eClothingCategory> MAIN_CLOTHING = new HashSet<eClothingCategory>() { DRESS, TOP, SHIRT, JUMPER, BOTTOM, PANTS, SHORTS, SKIRT };
		private static readonly HashSet<eClothingCategory> ACCESSORIES = new HashSet<eClothingCategory>() { HAT, HAIR, JEWELRY, BAG, GLASSES };
		public static readonly List<eClothingCategory> ALL_ACCESSORIES = new List<eClothingCategory>(ACCESSORIES);
		private static readonly HashSet<eClothingCategory> HEAD_ACCESSORIES = new HashSet<eClothingCategory>() { HAT, HAIR };
		public static readonly List<eClothingCategory> ALL_HEAD_ACCESSORIES = new List<eClothingCategory>(HEAD_ACCESSORIES);

		#endregion

		/// <summary>
		/// Unlike MAIN_CLOTHING, this also lists the three specific footwear kinds, though not
		/// FOOT.
		/// </summary>
		public static readonly List<eClothingCategory> MANNEQUIN_CLOTHING= new List<eClothingCategory>()
		{
			DRESS,
			TOP,
			SHIRT,
			JUMPER,
			BOTTOM,
			PANTS,
			SHORTS,
			SKIRT,
			SHOES,
			BOOTS,
			HEELS
		};

		public static implicit operator eClothingCategory(string value)
		{
			return CastedImplicitOperator<eClothingCategory>(value);
		}

		public static implicit operator string(eClothingCategory typeSafeEnum)
		{
			// A null category throws NullReferenceException here.
			return typeSafeEnum.Value;
		}

		/// <summary>
		/// Only specific kinds match: SHIRT.IsTop is true, but TOP.IsTop is false because TOP is
		/// not in TOPS.
		/// </summary>
		public bool IsTop { get { return TOPS.Contains(this); } }

		public bool IsBottom { get { return BOTTOMS.Contains(this); } }

		public bool IsFeet { get { return FEET.Contains(this); } }

		public bool IsMainClothing { get { return MAIN_CLOTHING.Contains(this); } }

		public bool IsAccessory { get { return ACCESSORIES.Contains(this); } }

		public bool IsHeadAccessory { get { return HEAD_ACCESSORIES.Contains(this); } }

		public eClothingCategory BroadCategory { get { return GetBroadCategory(this); } }

		/// <summary>
		/// SKIRT returns BOTTOM and HEELS returns FOOT; DRESS, the broad categories and every other
		/// kind return themselves.
		/// </summary>
		public static eClothingCategory GetBroadCategory(eClothingCategory clothingCategory)
		{
			if (clothingCategory.IsTop)
			{
				return TOP;
			}
			if (clothingCategory.IsBottom)
			{
				return BOTTOM;
			}
			if (clothingCategory.IsFeet)
			{
				return FOOT;
			}
			return clothingCategory;
		}

		/// <summary>
		/// Returns a localized key for a given subcategory.
		/// </summary>
		/// <param name="subCategory"></param>
		/// <returns></returns>
		public static string GetLocalizedKey(string subCategory)
		{
			// Starts as the subcategory key. If the string converts to a category, the key is
			// replaced by CAT_ formatted with that category. If the conversion throws, the empty
			// catch keeps the SUBCAT_ form.
			string key = string.Format(FORMAT_SUBCATEGORY_KEY, subCategory);
			try
			{
				eClothingCategory category = subCategory;
				key = string.Format(FORMAT_CATEGORY_KEY, category);
			}
			catch{}

			return key;
		}
	}
}
