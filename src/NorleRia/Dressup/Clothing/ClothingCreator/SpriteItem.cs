using System;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	/// <summary>
	/// One sprite of the item in the sprite panel: it shows the sprite's id, and its remove button
	/// hands the item back to the panel to take the sprite off.
	/// </summary>
	public class SpriteItem : MonoBehaviour
	{
		#region Fields
		[SerializeField]
		private Text m_Label;

		[SerializeField]
		private Button m_RemoveButton;

		private string m_Id;
		private Action<SpriteItem> m_OnRemoved;
		#endregion

		#region Properties
		public string Id
		{
			get { return m_Id; }
		}
		#endregion

		#region Public Methods
		public void Initialize(string id, Action<SpriteItem> onRemoved)
		{
			UpdateId(id);
			m_OnRemoved = onRemoved;
			if (m_RemoveButton != null)
			{
				m_RemoveButton.onClick.RemoveListener(OnRemoveClicked);
				m_RemoveButton.onClick.AddListener(OnRemoveClicked);
			}
		}

		public void UpdateId(string id)
		{
			m_Id = id;
			if (m_Label != null)
			{
				m_Label.text = id;
			}
		}
		#endregion

		#region Private Methods
		private void OnRemoveClicked()
		{
			m_OnRemoved?.Invoke(this);
		}
		#endregion
	}
}
