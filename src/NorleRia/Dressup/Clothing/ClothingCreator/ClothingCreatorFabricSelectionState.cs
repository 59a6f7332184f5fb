/*
 * Drives the clothing creator step where the user picks a fabric pattern, a colour ramp, and the
 * pattern's rotation and scale, writing each choice straight into the creator's current FabricData
 * and refreshing the visuals. SetupUI enables the colour filter and fills both dropdowns and both
 * slider/input pairs from the current fabric; ClearUI disables them and drops their listeners.
 * Loading a dropdown invokes its handler once, so entering this step reapplies the current fabric
 * and colour. The colour dropdown is rebuilt whenever the filter changes.
 */
namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class ClothingCreatorFabricSelectionState : ClothingCreatorState
    {
        /// <summary>
        /// Rotation text shows whole degrees, e.g. 45.6 becomes "46"; scale shows up to two
        /// decimals with no leading zero, e.g. 0.5 becomes ".5" and 1.256 becomes "1.26".
        /// </summary>
        private const string ROTATION_DECIMAL_FORMAT = "##0";
        private const string SCALE_DECIMAL_FORMAT = "#.##";

        [SerializeField, Header("UI")]
        private Dropdown m_FabricDropdown;
        [SerializeField]
        private Dropdown m_ColorDropdown;
        [SerializeField]
        private Slider m_RotationSlider;
        [SerializeField]
        private InputField m_RotationInput;
        [SerializeField]
        private Slider m_ScaleSlider;
        [SerializeField]
        private InputField m_ScaleInput;

        /// <summary>
        /// Copy of the fabric list taken when the dropdown is filled; a dropdown index is turned
        /// into option text, which is matched back to an item here by ID.
        /// </summary>
        private List<FabricData> m_Fabrics = new List<FabricData>();

        protected override string StateSubtitleText
        {
            get
            {
                return "Fabric Pattern and Colour";
            }
        }

        public override string GetPreviousStateId()
        {
            return eClothingCreatorStateId.PART_SELECTION_STATE;
        }

        public override string GetNextStateId()
        {
            return eClothingCreatorStateId.STICKER_SELECTION_STATE;
        }

        protected override void SetupUI()
        {
            base.SetupUI();
            m_ClothingCreatorContext.ColourFilter.Enable(OnColourFiltersChanged);
            LoadFabricDropdown();
            LoadColourDropdown();
            // Rotation is applied only about z and scale is uniform in x and y, so one component
            // of each seeds its slider.
            LoadSlider(m_RotationSlider, OnRotationSliderValueChanged, m_RotationInput, OnRotationInputValueChanged, this.ClothingCreator.FabricData.EulerAngles.z);
            LoadSlider(m_ScaleSlider, OnScaleSliderValueChanged, m_ScaleInput, OnScaleInputValueChanged, this.ClothingCreator.FabricData.Scale.x);
        }

        protected override void ClearUI()
        {
            base.ClearUI();
            m_ClothingCreatorContext.ColourFilter.Disable();
            ClearDropdown(m_FabricDropdown);
            ClearDropdown(m_ColorDropdown);
            ClearSlider(m_RotationSlider, m_RotationInput);
            ClearSlider(m_ScaleSlider, m_ScaleInput);
        }

        /// <summary>
        /// The rebuilt dropdown reselects the fabric's current ramp ID if the filter still offers
        /// it, otherwise index 0, and that selection is applied to the fabric at once.
        /// </summary>
        private void OnColourFiltersChanged()
        {
            ClearDropdown(m_ColorDropdown);
            LoadColourDropdown();
        }

        private void LoadFabricDropdown()
        {
            var fabricOptions = GetFabricOptions();
            LoadDropdown(m_FabricDropdown, fabricOptions, this.ClothingCreator.FabricData.ID, OnFabricValueChanged);
        }

        private List<string> GetFabricOptions()
        {
            m_Fabrics = new List<FabricData>(this.ClothingCreator.FabricsList.Data);

            var fabricOptions = new List<string>();
            m_Fabrics.ForEach(fabric => { fabricOptions.Add(fabric.ID); });
            return fabricOptions;
        }

        private void OnFabricValueChanged(int index)
        {
            // The selected item takes over the current ramp, rotation and scale before it replaces
            // FabricData, so switching pattern keeps the user's colour and placement.
            var tempFabric = m_Fabrics.Find(x => x.ID == m_FabricDropdown.options[index].text);
            if (tempFabric != null)
            {
                tempFabric.ColorRamp = this.ClothingCreator.FabricData.ColorRamp;
                tempFabric.EulerAngles = this.ClothingCreator.FabricData.EulerAngles;
                tempFabric.Scale = this.ClothingCreator.FabricData.Scale;
                this.ClothingCreator.FabricData = tempFabric;
                this.ClothingCreator.RefreshVisuals();
            }
            else
            {
                Debug.LogError("Error assigning the selected fabric data");
            }
        }

        private void LoadColourDropdown()
        {
            var colorOptions = GetColorRampOptions();
            LoadDropdown(m_ColorDropdown, colorOptions, this.ClothingCreator.FabricData.ColorRamp.ID, OnColorValueChanged);
        }

        private void OnColorValueChanged(int index)
        {
            var tempColourRamp = m_ClothingCreatorContext.ColourFilter.GetData(m_ColorDropdown.options[index].text);
            if (tempColourRamp != null && this.ClothingCreator.FabricData != null)
            {
                this.ClothingCreator.FabricData.ColorRamp = tempColourRamp;
                this.ClothingCreator.RefreshVisuals();
            }
            else
            {
                Debug.LogError("Error assigning the selected colour ramp data.");
            }
        }

        private void OnRotationSliderValueChanged(float value)
        {
            OnSliderValueChanged(value, m_RotationInput, ROTATION_DECIMAL_FORMAT);
            // Each slider or input change rebuilds the whole vector, so any x or y rotation is set
            // to 0 and the z scale to 1.
            this.ClothingCreator.FabricData.EulerAngles = new Vector3(0.0f, 0.0f, value);
        }

        private void OnRotationInputValueChanged(string text)
        {
            var tempRotation = OnInputValueChanged(text, m_RotationSlider, m_RotationInput, ROTATION_DECIMAL_FORMAT);
            this.ClothingCreator.FabricData.EulerAngles = new Vector3(0.0f, 0.0f, tempRotation);
        }

        private void OnScaleSliderValueChanged(float value)
        {
            OnSliderValueChanged(value, m_ScaleInput, SCALE_DECIMAL_FORMAT);
            this.ClothingCreator.FabricData.Scale = new Vector3(value, value, 1.0f);
        }

        private void OnScaleInputValueChanged(string text)
        {
            var tempScale = OnInputValueChanged(text, m_ScaleSlider, m_ScaleInput, SCALE_DECIMAL_FORMAT);
            this.ClothingCreator.FabricData.Scale = new Vector3(tempScale, tempScale, 1.0f);
        }
    }
}
