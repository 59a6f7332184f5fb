/*
 * Test scene driver that randomizes a character, then dresses it in clothing decoded from JSON
 * text assets. It fills a dropdown with every clothing category. Choosing a category loads that
 * category's clothing from the catalogue into a list, and RandomEquip draws items from that list.
 * RefreshCharacter rebuilds the character through CharacterGeneration.
 */
using TelraTia.JsonUtilities;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Clothing;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace NorleRia.Dressup
{
    public class ClothingTester : MonoBehaviour
    {
        public CharacterPartCache m_Character;
        public Dropdown m_CategorySelect;

        public List<TextAsset> m_StartClothes = new List<TextAsset>();

        private List<ClothingData> m_CategoryClothing = new List<ClothingData>();

        void Start()
        {
            CameraManager.Init();
            CharacterGeneration.RandomizeCharacter(m_Character);
            foreach (var textAsset in m_StartClothes)
            {
                var json = textAsset.text;
                // Each asset's text is decoded into a Hashtable that ClothingData reads. Items are
                // put on in list order, so a later item may replace an earlier one.
                Hashtable newClothingData = LandanoJson.jsonDecode(json) as Hashtable;
                ClothingData data = new ClothingData();
                data.Deserialize(newClothingData);
                CharacterDressUp.Instance.PutOnClothing(m_Character, data);
            }

            List<string> categories = new List<string>();
            for (int i = 0; i < eClothingCategory.ALL.Count; ++i)
            {
                // The option text is the category string itself, so OnCategoryValueChanged can
                // cast it back to eClothingCategory.
                categories.Add((string) eClothingCategory.ALL[i]);
            }

            m_CategorySelect.interactable = true;
            m_CategorySelect.ClearOptions();
            m_CategorySelect.AddOptions(categories);
            m_CategorySelect.onValueChanged.AddListener(OnCategoryValueChanged);
            m_CategorySelect.value = 0;
            // Setting the value to 0 when it is already 0 does not fire onValueChanged, so the
            // first category is loaded by a direct call.
            OnCategoryValueChanged(0);
        }

        private void OnCategoryValueChanged(int index)
        {
            m_CategoryClothing = CatalogueManager.Instance.GetClothing((eClothingCategory) m_CategorySelect.options[index].text);
        }

        public void RandomEquip()
        {
            // An empty category only logs a warning. The int overload of Random.Range excludes its
            // upper bound, so any index from 0 to Count-1 can be picked.
            if (m_CategoryClothing.Count > 0)
            {
                var clothing = m_CategoryClothing[Random.Range(0, m_CategoryClothing.Count)];
                CharacterDressUp.Instance.PutOnClothing(m_Character, clothing);
            }
            else
            {
                Debug.LogWarning("No clothing for category!");
            }
        }

        public void RefreshCharacter()
        {
            CharacterGeneration.RefreshCharacter(m_Character);
        }
    }
}
