/*
 * Builds two JSON manifests from the bundles set up in the inspector. One maps each bundle name to
 * the names of its clothing JSON assets. The other maps each bundle name to the sprite IDs found
 * by parsing those assets. Save writes the item map first and the sprite map second, each through
 * SaveToJSON into Resources/Text/CommonBundles under the asset folder. ValidateName is separate
 * from Save, so names are cleaned only when it is called. Both maps are keyed on BundleName, so a
 * name repeated across bundles makes Hashtable.Add throw and stops that save.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TelraTia.JsonUtilities;
using NorleRia.Dressup.Clothing;
using Newtonsoft.Json;

namespace Bundle
{
	[CreateAssetMenu(fileName = "CommonBundleCreator",
	                 menuName = "ScriptableObjects/Bundles/CommonBundleCreator")]
	public class CommonBundleJSONCreator : ScriptableObject
	{
		/// <summary>
		/// One bundle: its name is the key in both manifests, and its TextAssets are the clothing
		/// JSON files it groups.
		/// </summary>
		[System.Serializable]
		public class BundleInfo
		{
			[SerializeField]
			private string m_BundleName;
			public string BundleName { get { return m_BundleName; } set { m_BundleName = value; } }

			[SerializeField]
			private List<TextAsset> m_Jsons = new List<TextAsset>();
			public List<TextAsset> Jsons { get { return m_Jsons; } }
		}

		[SerializeField]
		private List<BundleInfo> m_CommonBundles = new List<BundleInfo>();

		const string COMMON_BUNDLE_PREFIX = "CommonBundle_";
		const string COMMON_BUNDLE_SPRITE_SUFFIX = "_Sprites";
		const string NAME_REGEX = "[^a-zA-Z\\d_\\-]";

		const string COMMON_BUNDLE_JSON_NAME = "CommonBundles";
		const string JSON_PATH = "Resources/Text/CommonBundles/{0}.json";

		const string VERSION_KEY = "VERSION";
		const int CLOTHING_SERIALIZATION_VERISON = 0;

		//Save list of json files which can superset and create groups of clothing packages
		public void Save()
		{
			SaveBundleItemDataMap();
			SaveBundleSpriteMap();
		}

		public void ValidateName()
		{
			foreach(var bundle in m_CommonBundles)
			{
				// The pattern removes every character other than ASCII letters, digits, underscore
				// and hyphen, so "Summer Set!" becomes "SummerSet" and then
				// "CommonBundle_SummerSet". A name that already starts with the prefix gets no
				// second one, so calling this twice changes nothing more.
				bundle.BundleName = Regex.Replace(bundle.BundleName, NAME_REGEX, string.Empty);
				if(!bundle.BundleName.StartsWith(COMMON_BUNDLE_PREFIX))
				{
					bundle.BundleName = COMMON_BUNDLE_PREFIX + bundle.BundleName;
				}
			}
		}

		private void SaveBundleItemDataMap()
		{
			var bundleHash = new Hashtable();
			foreach (var bundle in m_CommonBundles)
			{
				var bundleItemArray = new ArrayList();
				foreach (var json in bundle.Jsons)
				{
					// Only the asset name goes into the item map, not its contents.
					bundleItemArray.Add(json.name);
				}
				bundleHash.Add(bundle.BundleName, bundleItemArray);
			}
			SaveToJSON(COMMON_BUNDLE_JSON_NAME, bundleHash);
		}

		private void SaveBundleSpriteMap()
		{
			var bundleHash = new Hashtable();
			foreach (var bundle in m_CommonBundles)
			{
				var bundleItemArray = new ArrayList(GetSpriteIDs(bundle));
				bundleHash.Add(bundle.BundleName, bundleItemArray);
			}
			SaveToJSON(COMMON_BUNDLE_JSON_NAME + COMMON_BUNDLE_SPRITE_SUFFIX, bundleHash);
		}

		private List<string> GetSpriteIDs(BundleInfo bundle)
		{
			var spriteIDs = new List<string>();

			foreach (var json in bundle.Jsons)
			{
				var hash = LandanoJson.jsonDecode(json.text) as Hashtable;
				// The VERSION entry, when present, is passed to both parsers; without it version 0
				// is used.
				var version = 0;
				if (hash.ContainsKey(VERSION_KEY))
				{
					version = (int)hash[VERSION_KEY];
				}
				var list = TryParse(hash, version);
				if (list != null)
				{
					spriteIDs.AddRange(list);
				}
			}

			return spriteIDs;
		}

		private List<string> TryParse(Hashtable hash, int version)
		{
			var list = new List<string>();
			list.AddRange(TryParseBlueprint(hash, version));
			// One file can yield both blueprint piece IDs and a sticker ID, and the blueprint IDs
			// come first in the list.
			var stickerParsed = TryParseSticker(hash, version);
			if (!string.IsNullOrEmpty(stickerParsed))
			{
				list.Add(stickerParsed);
			}
			return list;
		}

		private List<string> TryParseBlueprint(Hashtable hash, int version)
		{
			var ids = new List<string>();
			var blueprintData = new BlueprintData(hash, version);
			if (blueprintData.BlueprintPieces.Count > 0)
			{
				foreach (var data in blueprintData.BlueprintPieces)
				{
					ids.Add(data.ID);
				}
			}
			return ids;
		}

		private string TryParseSticker(Hashtable hash, int version)
		{
			var stickerData = new DecorationAndStickerData(hash, version);
			// A sticker counts only when it has an atlas name; otherwise an empty string is
			// returned and TryParse drops it.
			if (!string.IsNullOrEmpty(stickerData.AtlasName))
			{
				return stickerData.ID;
			}
			return string.Empty;
		}

		private void SaveToJSON(string fileName, Hashtable hash)
		{
			var data = LandanoJson.jsonEncode(hash, true);
			var directoryPath = Path.Combine(Application.dataPath, "Resources/Text/CommonBundles");
			// The folder is created first because File.WriteAllText does not create missing
			// directories; an existing manifest of the same name is overwritten.
			if(!Directory.Exists(directoryPath))
			{
				Directory.CreateDirectory(directoryPath);
			}
			var path = Path.Combine(Application.dataPath, string.Format(JSON_PATH, fileName));
			File.WriteAllText(path, data);
			Debug.LogFormat("<color=green>{0}</color>", fileName + " Created!");
		}
	}
}
