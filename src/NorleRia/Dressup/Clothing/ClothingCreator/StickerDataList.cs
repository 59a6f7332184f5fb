/*
 * Asset holding a list of sticker data entries, created from the editor's Create asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	[CreateAssetMenu(fileName = "StickerList", menuName = "ScriptableObjects/JALVIZA/Clothing Creator/Sticker List")]
	public class StickerDataList : ItemDataList<DecorationAndStickerData>
	{
	}
}
