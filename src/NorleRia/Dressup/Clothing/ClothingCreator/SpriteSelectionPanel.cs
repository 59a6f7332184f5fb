/*
 * Keeps a column of sprite item widgets in step with the BlueprintPieces list of the ClothingData
 * given to Initialize, where item i shows piece i. Additions go through AddSprite, which uses
 * m_ExistingIds to refuse duplicates and appends to both the data and the widget list. Removals
 * come back through OnItemRemoved. Changes to the list are followed by ArrangeItems, and the
 * refresh callback runs after AutoFill and after removals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	public class SpriteSelectionPanel : MonoBehaviour
	{
		const float VERTICAL_DISTANCE = 50f;
		const float HORIZONTAL_DISTANCE = 200f;
		const int MAX_VERTICAL_ITEMS = 10;

		[SerializeField]
		GameObject m_SpritePanel;

		[SerializeField]
		SpriteItem m_Template;

		ClothingData m_Data;
		Action m_Refresh;

		List<SpriteItem> m_ActiveItems = new List<SpriteItem>();
		/// <summary>
		/// Mirrors the IDs held in m_ActiveItems and BlueprintPieces; every add and remove path
		/// updates it as well.
		/// </summary>
		HashSet<string> m_ExistingIds = new HashSet<string>();

		public void Initialize(ClothingData data, Action refresh)
		{
			m_Data = data;
			m_Refresh = refresh;
			m_ExistingIds.Clear();
			// Clean up and add items
			int i = 0;
			// Duplicate pieces are removed from the data, and i steps back so the piece that slid
			// into slot i is checked next. Existing widgets are reused by index, and new ones are
			// created only past the end. With pieces A, B, A, the last A is removed and two
			// widgets remain.
			for (; i < m_Data.BlueprintPieces.Count; i++)
			{
				if (m_ExistingIds.Contains(m_Data.BlueprintPieces[i].ID))
				{
					Debug.LogWarning("Blueprint pieces contain duplicate sprite " + m_Data.BlueprintPieces[i].ID + ". Cleaning up...");
					m_Data.BlueprintPieces.RemoveAt(i);
					i--;
				}
				else
				{
					if (i >= m_ActiveItems.Count)
					{
						AddSpriteItem(m_Data.BlueprintPieces[i].ID);
					}
					else
					{
						m_ActiveItems[i].UpdateId(m_Data.BlueprintPieces[i].ID);
					}
					m_ExistingIds.Add(m_Data.BlueprintPieces[i].ID);
				}
			}
			// Clean up remaining extra items
			while(i < m_ActiveItems.Count)
			{
				Destroy(m_ActiveItems[i].gameObject);
				m_ActiveItems.RemoveAt(i);
			}

			ArrangeItems();
		}

		public void OnCategoryUpdated()
		{
			for (int i = 0; i < m_ActiveItems.Count; i++)
			{
				Destroy(m_ActiveItems[i].gameObject);
			}
			m_ActiveItems.Clear();
			m_ExistingIds.Clear();
			// Also empties the data's pieces. It neither arranges nor refreshes, which leaves the
			// redraw to the caller.
			m_Data.BlueprintPieces.Clear();
		}

		public void OnSpriteSelected(string spriteName)
		{
			AddSprite(spriteName);
			ArrangeItems();
		}

		public static string GetDefaultSpriteName(string clothingId)
		{
			//remove unique id
			string[] subdivisions = clothingId.Split('_');
			// Keeps the first two underscore segments, so "A_B_C" becomes "A_B"; an ID without an
			// underscore is returned unchanged.
			if (subdivisions.Length >= 2)
			{
				clothingId = subdivisions[0] + '_' + subdivisions[1];
			}
			return clothingId;
		}

		public void AutoFill()
		{
			HashSet<string> checkedSprites = new HashSet<string>();
			string clothingId = GetDefaultSpriteName(m_Data.ID);
			checkedSprites.Add(clothingId);
			for (int i = 0; i < ClothingMap.SpriteArray.Length; i++)
			{
				if (ClothingMap.SpriteArray[i].Contains(clothingId))
				{
					AddSprite(ClothingMap.SpriteArray[i]);
				}
			}

			//Loads the UR sprite if a B is selected, and vice-versa loads the B sprite if a UR is selected.
			for (var i = 0; i < m_ActiveItems.Count; i++)
			{
				// Count is read on each pass, so sprites added inside this loop are scanned too.
				// The ID prefix before the first "_P" is expanded only once, because
				// checkedSprites records it.
				int index = m_ActiveItems[i].Id.IndexOf("_P");
				if (index < 0)
				{
					Debug.LogWarning("Could not parse id " + m_ActiveItems[i].Id);
					continue;
				}
				string id = m_ActiveItems[i].Id.Substring(0, index);
				if (!checkedSprites.Contains(id))
				{
					for (int j = 0; j < ClothingMap.SpriteArray.Length; j++)
					{
						if (ClothingMap.SpriteArray[j].Contains(id))
						{
							AddSprite(ClothingMap.SpriteArray[j]);
						}
					}
					checkedSprites.Add(id);
				}
			}

			ArrangeItems();
			m_Refresh?.Invoke();
		}

		public void OpenPanel()
		{
			m_SpritePanel.SetActive(true);
		}

		public void ClosePanel()
		{
			m_SpritePanel.SetActive(false);
		}

		private void AddSprite(string spriteName)
		{
			if (m_ExistingIds.Contains(spriteName))
			{
				return;
			}
			m_ExistingIds.Add(spriteName);
			m_Data.BlueprintPieces.Add(new AtlasSpriteData(spriteName));
			AddSpriteItem(spriteName);
		}

		private void AddSpriteItem(string id)
		{
			SpriteItem newItem = Instantiate(m_Template, Vector3.zero, Quaternion.identity, m_Template.transform.parent);
			newItem.gameObject.SetActive(true);
			newItem.Initialize(id, OnItemRemoved);
			m_ActiveItems.Add(newItem);
		}

		private void OnItemRemoved(SpriteItem item)
		{
			m_ActiveItems.Remove(item);
			m_ExistingIds.Remove(item.Id);
			// Removes every piece with this ID, not just the first.
			m_Data.BlueprintPieces.RemoveAll(x => x.ID.CompareTo(item.Id) == 0);
			Destroy(item.gameObject);
			ArrangeItems();
			m_Refresh?.Invoke();
		}

		private void ArrangeItems()
		{
			Vector3 startPos = m_Template.transform.localPosition;
			for (int i = 0; i < m_ActiveItems.Count; i++)
			{
				m_ActiveItems[i].transform.localPosition = startPos;
				// Item i is placed first, then the next slot is chosen. The first column takes
				// indices 0 to 10, which is eleven items, and each later column takes ten, shifted
				// 200 to the right and restarting at the template's height.
				if (i > 0 && i % MAX_VERTICAL_ITEMS == 0)
				{
					startPos.x += HORIZONTAL_DISTANCE;
					startPos.y = m_Template.transform.localPosition.y;
				}
				else
				{
					startPos.y -= VERTICAL_DISTANCE;
				}
			}
		}

	}
}
