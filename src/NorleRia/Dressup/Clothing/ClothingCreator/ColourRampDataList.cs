/*
 * Creatable from Unity's asset menu as a list of ColourRampData, taking all behaviour from
 * ItemDataList.
 */
using NorleRia.Dressup.Body;
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 0649

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    [CreateAssetMenu(fileName ="ColourRampList", menuName = "ScriptableObjects/JALVIZA/Clothing Creator/Colour Ramp List")]
    public class ColourRampDataList : ItemDataList<ColourRampData>
    {
        
    }
}
