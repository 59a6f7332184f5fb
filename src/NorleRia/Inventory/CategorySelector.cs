using System.Collections.Generic;
using UnityEngine;

using NorleRia.Dressup;

using NorleRia.Purchasing;

using NorleRia.Dressup.Clothing;

using NorleRia.Utilities;

namespace NorleRia.Inventory
{
	/// <summary>
	/// Controller that handles switching between different 
	/// category panel and corresponding inventory shelf.
	/// </summary>
	public class CategorySelector : SubjectObserver
	{
		#region Inspector Member Data
		/// <summary>
		/// Inventory panel ui panel.
		/// </summary>
		[SerializeField]
		[Header("Transition")]
		private UIPanel m_InventoryUIPanel;

		/// <summary>
		/// Visual backgrounds needing to change colour.
		/// </summary>
		[SerializeField]
		private List<AtlasSprite> m_Backgrounds = new List<AtlasSprite>();

		/// <summary>
		/// Anchor for category buttons.
		/// </summary>
		[SerializeField]
		private List<Transform> m_ButtonAnchors = new List<Transform>();

		/// <summary>
		/// List of game objects that have been marked as overdraw elements
		/// </summary>
		[SerializeField]
		private List<GameObject> m_OverdrawElements = new List<GameObject>();
		#endregion

		#region Member Data
		/// <summary>
		/// Category panel ui panel.
		/// </summary>
		private UIPanel m_CategoryUIPanel;

		/// <summary>
		/// Ref to inventory category shelf.
		/// </summary>
		private InventoryShelfBuilder m_InventoryBuilder;

		/// <summary>
		/// Ref to inventory back button.
		/// </summary>
		private UIButton m_BackButton;

		/// <summary>
		/// Current shelf's category.
		/// </summary>
		private eClothingCategory m_CurrentCategory;

		/// <summary>
		/// Temp variable to indicate if panel switching callbacks should be ignored.
		/// </summary>
		private bool m_IgnorePanelCallbacks;

		/// <summary>
		/// Keeping track of previous back button action
		/// </summary>
		private FlowManager.BackButtonPressed m_PreviousAndroidBackButtonAction;
		#endregion

		#region Properties
		/// <summary>
		/// Gets current category type.
		/// </summary>
		/// <value>Clothing category.</value>
		public eClothingCategory CurrentCategory
		{
			get { return m_CurrentCategory; }
		}
		#endregion

		#region MonoBehaviour Messages
		/// <summary>
		/// On component object destroyed.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Unregister from events.
			if (m_BackButton != null)
			{
				// Only the back button is unhooked here; its handler was added in Initialize.
				m_BackButton.ButtonFiredResponse -= InventoryBackButtonPressed;
			}
		}
		#endregion

		#region Initialization
		/// <summary>
		/// Initialize the class.
		/// </summary>
		/// <param name="template">Button prefab template.</param>
		/// <param name="inventoryBuilder">Inventory shelf builder.</param>
		/// <param name="backButton">Back button.</param>
		public void Initialize(CategoryButton template, InventoryShelfBuilder inventoryBuilder, UIButton backButton)
		{
			m_InventoryBuilder = inventoryBuilder;
			m_BackButton = backButton;
			m_BackButton.ButtonFiredResponse += InventoryBackButtonPressed;

			ColorRampClothingCategory.SetBackgroundColour(m_Backgrounds);

			// Instantiate and initialize buttons.
			CategoryButton btnTemp;
			// Stops at whichever list is shorter, so categories past the last anchor get no
			// button.
			for(int i = 0; i < eClothingCategory.ALL.Count && i < m_ButtonAnchors.Count; i++)
			{
				btnTemp = Instantiate(template, m_ButtonAnchors[i], false);
				btnTemp.Initialize(eClothingCategory.ALL[i], false);
				// This selector observes each button, and OnNotify receives its state changes.
				btnTemp.RegisterObserver(this);
			}

			// Set to category button panel.
			m_CategoryUIPanel = GetComponent<UIPanel>();
			// Removing before adding keeps a single subscription if Initialize runs again on the
			// same panels.
			m_CategoryUIPanel.PanelAnimationComplete -= OnCategoryPanelHidden;
			m_CategoryUIPanel.PanelAnimationComplete += OnCategoryPanelHidden;

			m_InventoryUIPanel.PanelAnimationComplete -= OnInventoryPanelHidden;
			m_InventoryUIPanel.PanelAnimationComplete += OnInventoryPanelHidden;
		}
		#endregion

		#region Event Handling
		/// <summary>
		/// On notify.
		/// </summary>
		/// <param name="subject">Subject.</param>
		/// <param name="args">Arguments.</param>
		public override void OnNotify(ISubject subject, object args)
		{
			base.OnNotify(subject, args);

			// If args is state and a category button has fired,
			if(subject is CategoryButton && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ButtonFire)
			{
				// Reached only for CategoryButton subjects, because && skips the ButtonState cast
				// for any other subject. Button states other than ButtonFire are ignored.
				CategoryButtonPressed(subject as CategoryButton);
			}
		}

		/// <summary>
		/// Category button is pressed.
		/// </summary>
		/// <param name="categoryButton">Category button.</param>
		private void CategoryButtonPressed(CategoryButton categoryButton)
		{
			// Pressing the category that is already open, or a locked one, does nothing.
			if(m_CurrentCategory != categoryButton.ClothingCategory &&
				StoreUtilities.IsUnlocked(categoryButton.ClothingCategory))
			{
				// The event fires before the panels switch, so listeners still see the previous
				// CurrentCategory.
				GameEvents.Fire(DressupEvent.CategoryChanged, categoryButton);

				SwitchPanels(categoryButton.ClothingCategory);

				// Save the current handler only when it is not ours. Otherwise pressing a second
				// category would overwrite the saved handler with this one, and back could not
				// restore it.
				if(SingletonComponent<FlowManager>.Instance.OnBackButtonPressed != InventoryBackButtonPressed)
				{
					m_PreviousAndroidBackButtonAction = SingletonComponent<FlowManager>.Instance.OnBackButtonPressed;
					SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = InventoryBackButtonPressed;
				}
			}
		}

		/// <summary>
		/// Inventory back button pressed.
		/// </summary>
		private void InventoryBackButtonPressed()
		{
			// Guard so a second back press neither restores the saved handler again nor fires
			// InventoryBack twice.
			if(m_CurrentCategory == eClothingCategory.NONE)
			{
				return;
			}

			SwitchPanels(eClothingCategory.NONE);

			// Restores the handler saved on the first category press.
			SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = m_PreviousAndroidBackButtonAction;

			GameEvents.Fire(DressupEvent.InventoryBack, m_BackButton);
		}

		/// <summary>
		/// Switchs panels.
		/// </summary>
		/// <param name="newCategory">Newly selected category.</param>
		private void SwitchPanels(eClothingCategory newCategory)
		{
			// Set state first
			m_CurrentCategory = newCategory;
			// Completion callbacks raised while Hide and Show run inside this method are ignored;
			// only ones arriving after it returns reach the handlers.
			m_IgnorePanelCallbacks = true;

			// If no category is selected, show category panel
			if(m_CurrentCategory == eClothingCategory.NONE)
			{
				// The category panel's hidden callback deactivates this object, so it must be
				// active again before Show.
				gameObject.SetActive(true);
				// Overdraw elements stay on while the panels move and are switched off when either
				// panel finishes showing.
				ToggleOverdrawElements(true);
				m_InventoryUIPanel.Hide(true, true, false);
				m_CategoryUIPanel.Show(true, true, false);
			}
			else
			{
				// Switch to the inventory panel while the category panel is active
				if (gameObject.activeSelf)
				{
					// Turn on the inventory builder if not currently on
					if (!m_InventoryBuilder.gameObject.activeSelf)
					{
						// The inventory panel's hidden callback deactivates the builder, so it is
						// reactivated before the panel is shown.
						m_InventoryBuilder.gameObject.SetActive(true);
						ToggleOverdrawElements(true);
					}

					m_CategoryUIPanel.Hide(true, true, false);
					m_InventoryUIPanel.Show(true, true, false);
				}

				// When this object is already inactive the inventory is on screen, so only the
				// shelf contents change and no panel animates.
				m_InventoryBuilder.ReleaseInventory();
				m_InventoryBuilder.SetInventory(m_CurrentCategory);
			}

			m_IgnorePanelCallbacks = false;
		}

		/// <summary>
		/// On the category panel hidden.
		/// </summary>
		/// <param name="isHidden">Whether the panel is hidden or not.</param>
		private void OnCategoryPanelHidden(bool isHidden)
		{
			if (m_IgnorePanelCallbacks)
			{
				return;
			}

			if (isHidden)
			{
				// This is the active state that SwitchPanels checks with activeSelf.
				gameObject.SetActive(false);
			}
			else
			{
				ToggleOverdrawElements(false);
			}
		}

		/// <summary>
		/// On the inventory panel hidden.
		/// </summary>
		/// <param name="isHidden">Whether the panel is hidden or not.</param>
		private void OnInventoryPanelHidden(bool isHidden)
		{
			if (m_IgnorePanelCallbacks)
			{
				return;
			}

			if (isHidden)
			{
				// Shelf contents are released before the builder is switched off.
				m_InventoryBuilder.ReleaseInventory();
				m_InventoryBuilder.gameObject.SetActive(false);
			}
			else
			{
				ToggleOverdrawElements(false);
			}
		}

		/// <summary>
		/// Toggles the overdraw elements.
		/// </summary>
		/// <param name="isActive">Whether the elements are active or not</param>
		private void ToggleOverdrawElements(bool isActive)
		{
			for (int i = 0; i < m_OverdrawElements.Count; i++)
			{
				m_OverdrawElements[i].SetActive(isActive);
			}
		}
		#endregion
	}
}
