using NorleRia.Dressup.Clothing;
using UnityEngine;
using UnityEngine.UI;

namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    /// <summary>
    /// Script which sets up the state machine for the ClothingCreator screen.
    /// </summary>
    public class ClothingCreatorView : MonoBehaviour
    {
		#region Inspector Variables

		/// <summary>
		/// Reference to the ClothingCreatorContext component.
		/// </summary>
		[SerializeField]
		private ClothingCreatorContext	m_ClothingCreatorContext;

		/// <summary>
		/// Inserts a gap in the inspector between the fields.
		/// </summary>
		[Space]

		/// <summary>
		/// The background color of the main camera.
		/// </summary>
		[SerializeField]
		private Color m_BackgroundColor	= Color.gray;

		#endregion Inspector Variables


        #region MonoBehaviour

        private void Start()
        {
			// Without a context the screen still starts, but no creator state is set.
			if (m_ClothingCreatorContext != null)
				m_ClothingCreatorContext.SetCurrentState(eClothingCreatorStateId.NAMING_STATE);

			// Requires CameraManager to have a main camera when this screen starts.
			CameraManager.Instance.MainCamera.backgroundColor = m_BackgroundColor;
        }
        #endregion MonoBehaviour
	}
}
