/*
 * A ScriptableObject that holds clothing data grouped by category, plus named colour ramps. It
 * serves them three ways: copied into caller dictionaries, reduced to arrays of IDs per category,
 * or looked up by ID. LoadData falls back from the in-memory catalogue to JSON files on disk,
 * probing each category folder in eClothingCategory.ALL order. Save writes an item back to its
 * category's file, and GetFileNames lists the JSON files on disk for each category.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using TelraTia.JsonUtilities;

namespace NorleRia.Dressup.Clothing
{
	/// <summary>
	/// A Clothing Catalogue 
	/// </summary>
	[CreateAssetMenu(fileName = "Catalogue",
					 menuName = "ScriptableObjects/JALVIZA/Clothing")]
	public class Catalogue : ScriptableObject
	{
		[Serializable]
		private struct sCatalogueItem
		{
			[TypeSafeEnum(typeof(eClothingCategory))]
			public string Category;

			public List<ClothingData> ClothingData;

			public sCatalogueItem(eClothingCategory category, List<ClothingData> clothingData)
			{
				this.Category = category;
				this.ClothingData = clothingData;
			}
		}

		[Serializable]
		private struct sColourRampItem
		{
			public string ColourName;
			public ColourRampData ColourData;

			public sColourRampItem(string colourName, ColourRampData data)
			{
				this.ColourName = colourName;
				this.ColourData = data;
			}
		}

		#region CONSTANTS
		private const char ITEM_NAME_SEPARATOR = '_';
		private const string COLOUR_TAG_DATA_PATH = "Assets/Shared/Content/ColourTagData";
		private const string CLOTHING_DATA_PATH_FORMAT = "OtherResources/Text/Clothes/{0}";
		/// <summary>
		/// Both formats take the category, then the ID, and are relative paths, unlike
		/// GetFileNames, which builds its paths from Application.dataPath.
		/// </summary>
		private const string CLOTHING_DATA_FULL_PATH = "Assets/OtherResources/Text/Clothes/{0}/{1}.json";
		private const string CLOTHING_DATA_ALTERNATE_PATH = "Assets/OtherResources/Text/OldClothes/{0}/{1}.json";
		private const string JSON_FILE_EXTENSION = ".json";
		public const string VERSION_KEY = "VERSION";
		public const int SERIALIZATION_VERSION = 0;
		public const string CLOTHING_NONE = "NONE";
		public const string CLOTHING_RANDOM = "RANDOM";
		#endregion

		[SerializeField]
		private List<sCatalogueItem> m_CatalogueItems = new List<sCatalogueItem>();
		[SerializeField]
		private List<sColourRampItem> m_ColourRampItems = new List<sColourRampItem>();
		
		public void PopulateDictionaries(ref Dictionary<string, List<ClothingData>> catalogue,
		                                 ref Dictionary<string, ColourRampData> colourTagData)
		{
			// Null dictionaries are created and existing ones cleared, so afterwards they hold
			// only this catalogue's entries. Lists are added by reference, and a repeated category
			// or colour name makes Dictionary.Add throw.
			if (catalogue == null)
			{
				catalogue = new Dictionary<string, List<ClothingData>>();
			}
			catalogue.Clear();
			for (int i = 0; i < m_CatalogueItems.Count; ++i)
			{
				catalogue.Add(m_CatalogueItems[i].Category, m_CatalogueItems[i].ClothingData);
			}
			if (colourTagData == null)
			{
				colourTagData = new Dictionary<string, ColourRampData>();
			}
			colourTagData.Clear();
			for (int i = 0; i < m_ColourRampItems.Count; ++i)
			{
				colourTagData.Add(m_ColourRampItems[i].ColourName, m_ColourRampItems[i].ColourData);
			}

		}

		/// <summary>
		/// Populates a simpler dictionary, for use elsewhere in the dressup engine.
		/// </summary>
		/// <param name="simpleCatalogue">This is where the categories will be, and the matching IDs</param>
		/// <param name="addEmptyEntry">If this is true then the function will populate the dictionary with the option to have no item of this category on the character</param>
		public void PopulateSimpleDictionary(ref Dictionary<string, string[]> simpleCatalogue, 
		                                     bool addEmptyEntry = false, bool addRandomEntry = false)
		{
			if (simpleCatalogue == null)
			{
				simpleCatalogue = new Dictionary<string,string[]>();
			}
			simpleCatalogue.Clear();
			for (int i = 0; i < m_CatalogueItems.Count; ++i)
			{
				if (!simpleCatalogue.ContainsKey(m_CatalogueItems[i].Category))
				{
					// count is the number of slots reserved at the front. With both flags and
					// three items the array is [NONE, RANDOM, id0, id1, id2]; with only
					// addRandomEntry it is [RANDOM, id0, id1, id2].
					var count = (addEmptyEntry ? 1 : 0) + (addRandomEntry ? 1 : 0);
					simpleCatalogue.Add(m_CatalogueItems[i].Category, new string[m_CatalogueItems[i].ClothingData.Count + count]);
					if (addEmptyEntry)
					{
						simpleCatalogue[m_CatalogueItems[i].Category][0] = CLOTHING_NONE;
					}
					if (addRandomEntry)
					{
						simpleCatalogue[m_CatalogueItems[i].Category][addEmptyEntry ? 1 : 0] = CLOTHING_RANDOM;
					}
					for(int c = 0; c < m_CatalogueItems[i].ClothingData.Count; ++c)
					{
						simpleCatalogue[m_CatalogueItems[i].Category][c + count] = m_CatalogueItems[i].ClothingData[c].ID;
					}
				}
				else
				{
					// A repeated category keeps its first array, and the later items are not
					// merged into it.
					Debug.LogError("Catalogue contains duplicate categories.");
				}
			}
		}

		public ClothingData LoadData(string id, bool checkPreLoaded = true)
		{
			if (string.IsNullOrEmpty(id)) { return null; }

			// With checkPreLoaded false the catalogue is skipped and the disk is always probed,
			// even for an ID the catalogue holds.
			var data = checkPreLoaded ? FindClothingData(id) : null;
			if (data == null)
			{
				string path = string.Empty;
				for (int i = 0; i < eClothingCategory.ALL.Count; ++i)
				{
					path = string.Format(CLOTHING_DATA_FULL_PATH, eClothingCategory.ALL[i], id);
					// In each category the current clothes folder is tried before the OldClothes
					// folder. The first existing file wins, and path is cleared when neither
					// exists, so an ID found nowhere yields null.
					if (File.Exists(path)) { break; }
					path = string.Format(CLOTHING_DATA_ALTERNATE_PATH, eClothingCategory.ALL[i], id);
					if (File.Exists(path)) { break; }
					path = string.Empty;
				}
				if (!string.IsNullOrEmpty(path))
				{
					// This is ScriptableObject.CreateInstance, so the JSON reader is a fresh
					// ScriptableObject made for this one load.
					var json = CreateInstance<JSONFile>();
					json.Initialize(path);
					return new ClothingData(json.Values);
				}
			}
			return data;
		}

		public void Save(string id)
		{
			// An ID not in the catalogue resolves to null, and nothing is written.
			Save(FindClothingData(id));
		}

		public void Save(ClothingData data)
		{
			if(data != null)
			{
				// Always writes to the current clothes folder named by the item's ClothingType,
				// overwriting any file there, even if LoadData found the item under OldClothes.
				var path = string.Format(CLOTHING_DATA_FULL_PATH, data.ClothingType, data.ID);
				System.IO.File.WriteAllText(path, LandanoJson.jsonEncode(data.Serialize(), true));
			}
		}

		private ClothingData FindClothingData(string id)
		{
			for (int i = 0; i < m_CatalogueItems.Count; ++i)
			{
				for (int o = 0; o < m_CatalogueItems[i].ClothingData.Count; ++o)
				{
					// Categories and items are scanned in list order, and the first ID match is
					// returned.
					if (m_CatalogueItems[i].ClothingData[o].ID.CompareTo(id) == 0)
					{
						return m_CatalogueItems[i].ClothingData[o];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// For Testing / Debug
		/// </summary>
		public void GetFileNames(out Dictionary<string, HashSet<string>> fileNamesPerCategory)
		{
			fileNamesPerCategory = new Dictionary<string, HashSet<string>>();
			for (int i = 0; i < eClothingCategory.ALL.Count; ++i)
			{
				var path = Path.Combine(Application.dataPath, string.Format(CLOTHING_DATA_PATH_FORMAT, eClothingCategory.ALL[i]));
				// A category without a folder is logged and left out of the result, rather than
				// mapped to an empty set.
				if (!Directory.Exists(path))
				{
					Debug.LogWarning("There was no path found for category " + eClothingCategory.ALL[i]);
					continue;
				}
				var fileNames = new HashSet<string>();
				var files = Directory.GetFiles(path, "*.json", SearchOption.TopDirectoryOnly);
				for(int f = 0; f < files.Length; ++f)
				{
					fileNames.Add(Path.GetFileName(files[f]).Replace(JSON_FILE_EXTENSION, string.Empty));
				}
				fileNamesPerCategory.Add(eClothingCategory.ALL[i], fileNames);
			}
		}
	}
}
