using NorleRia.Dressup.Body;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
	/// <summary>
	/// Runs the creator's steps and holds what they share: the subtitle, the Next and Back buttons,
	/// the colour filter and the item being made, shown on the scene's character.
	/// </summary>
	public class ClothingCreatorContext : Context
	{
		#region Inspector Variables
		[SerializeField]
		private Text m_StateSubtitle;
		[SerializeField]
		private Button m_NextButton;
		[SerializeField]
		private Text m_NextButtonText;
		[SerializeField]
		private Button m_BackButton;
		[SerializeField]
		private Text m_BackButtonText;
		[SerializeField]
		private ColourFilter m_ColourFilter;
		[SerializeField]
		private CharacterPartCache m_Character;
		#endregion

		#region Properties
		public Text StateSubtitle { get { return m_StateSubtitle; } }
		public Button NextButton { get { return m_NextButton; } }
		public Text NextButtonText { get { return m_NextButtonText; } }
		public Button BackButton { get { return m_BackButton; } }
		public Text BackButtonText { get { return m_BackButtonText; } }
		public ColourFilter ColourFilter { get { return m_ColourFilter; } }

		public ClothingCreatorPersistentData ClothingCreator
		{
			get { return ClothingCreatorPersistentData.Instance; }
		}
		#endregion

		#region Unity methods
		protected override void Awake()
		{
			// The character is handed on before the states are found, as they show the item on it.
			ClothingCreator.Character = m_Character;
			base.Awake();
		}
		#endregion
	}
}
