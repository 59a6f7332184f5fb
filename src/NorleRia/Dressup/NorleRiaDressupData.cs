/*
 * Serializable containers for character art data: animation curve sprite lists per variation,
 * clothing anchors per clothing type, and greyscale pieces per colour ramp part. It also declares
 * concrete dictionary types keyed by string or by colour ramp part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TelraTia.JsonUtilities;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Clothing;

namespace NorleRia.Dressup
{
	/// <summary>
	/// A base entity type/worldsprite type
	/// </summary>
	[Serializable]
	public struct sVariationData
	{ 
		[SerializeField]
		List<LandanoAnimationCurveSprite> m_VariationPieces;	
		public List<LandanoAnimationCurveSprite> VariationPieces { get { return m_VariationPieces; } }

		/// <summary>
		/// The list stays null on a default struct until Initialize runs. Because these are value
		/// types, calling Initialize on a copy, such as a value read from a dictionary, leaves the
		/// stored entry unchanged.
		/// </summary>
		public void Initialize()
		{
			m_VariationPieces = new List<LandanoAnimationCurveSprite>();
		}
	}

	[Serializable]
	public struct sTypeData
	{
		public VariationDataDictionary m_Variations;
		public VariationDataDictionary Variations { get { return m_Variations; } }

		public void Initialize()
		{
			m_Variations = new VariationDataDictionary();
		}
	}

	/// <summary>
	/// Each dictionary is a named non-generic subclass of SerializableDictionary, which gives every
	/// key and value pairing its own Serializable type.
	/// </summary>
	[Serializable]
	public class VariationDataDictionary : SerializableDictionary<string, sVariationData> { }

	//Clothing
	[Serializable]
	public struct sClothingTypeData
	{
		[SerializeField]
		List<sClothingAnchorData> m_Anchors;
		public List<sClothingAnchorData> Anchors { get { return m_Anchors; } }

		public void Initialize()
		{
			m_Anchors = new List<sClothingAnchorData>();
		}
	}

	[Serializable]
	public struct sGreyscaleParts
	{
		[SerializeField]
		List<LandanoAnimationCurveSprite> m_GreyscalePieces;
		public List<LandanoAnimationCurveSprite> GreyscalePieces { get { return m_GreyscalePieces; } set { m_GreyscalePieces = value; } }

		public void Initialize()
		{
			m_GreyscalePieces = new List<LandanoAnimationCurveSprite>();
		}
	}

	[Serializable]
	public class ClothingTypeDataDictionary : SerializableDictionary<string, sClothingTypeData> { }

	[Serializable]
	public class BodyFeatureDataDictionary : SerializableDictionary<string, sTypeData> { }

	[Serializable]
	public class UnderwearDataDictionary : SerializableDictionary<string, sVariationData> { }

	[Serializable]
	public class ColouredPartsDictionary : SerializableDictionary<CharacterUtilities.eColourRampPart, sGreyscaleParts> { }
}
