/*
 * Base for each clothing creator step: it binds the step to the shared ClothingCreatorContext,
 * wires the context's shared Next and Back buttons and subtitle while the step is active, and
 * offers helpers that connect dropdowns, sliders and input fields to handlers. The flow is
 * AssignContext, which clears the UI, then OnBegin to set it up, UpdateState every update to show
 * or hide Next, and OnEnd to clear it. Because all steps share one pair of buttons, each removes
 * its listeners on end so that only the active step reacts.
 */
namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class ClothingCreatorState : State
    {
        [TypeSafeEnum(typeof(eClothingCreatorStateId))]
        public string m_ClothingCreatorStateId;

        protected ClothingCreatorContext m_ClothingCreatorContext;

        protected ClothingCreatorPersistentData ClothingCreator
        {
            get { return m_ClothingCreatorContext.ClothingCreator; }
        }

        protected virtual string StateSubtitleText
        {
            get { return string.Empty; }
        }

        protected virtual string NextButtonText
        {
            get { return "Next"; }
        }

        protected virtual string BackButtonText
        {
            get { return "Back"; }
        }

        public override void AssignContext(Context context)
        {
            base.AssignContext(context);
            // Requires a ClothingCreatorContext; the cast yields null for other types, and the UI
            // methods below all read this field.
            m_ClothingCreatorContext = m_CurrentContext as ClothingCreatorContext;

            Initialize();
        }

        public override void OnBegin()
        {
            base.OnBegin();
            SetupUI();
            ClothingCreator.RefreshVisuals();
        }

        public override void OnEnd()
        {
            base.OnEnd();
            ClearUI();
        }

        public override void UpdateState()
        {
            base.UpdateState();
            UpdateUI();
        }

        public virtual string GetPreviousStateId()
        {
            return string.Empty;
        }

        protected virtual void Initialize()
        {
            // Clearing at once leaves the Back button hidden and Next unhooked until OnBegin runs
            // SetupUI.
            StateId = m_ClothingCreatorStateId;
            ClearUI();
        }

        protected virtual void SetupUI()
        {
            if (m_ClothingCreatorContext.StateSubtitle != null)
            {
                m_ClothingCreatorContext.StateSubtitle.text = StateSubtitleText;
            }

            if (m_ClothingCreatorContext.NextButton != null)
            {
                m_ClothingCreatorContext.NextButton.onClick.AddListener(OnNextButtonClicked);
            }

            if (m_ClothingCreatorContext.NextButtonText != null)
            {
                m_ClothingCreatorContext.NextButtonText.text = NextButtonText;
            }

            if (m_ClothingCreatorContext.BackButton != null)
            {
                // Back is visible only when a previous step ID exists, so it is hidden on the
                // naming step, which returns none.
                m_ClothingCreatorContext.BackButton.gameObject.SetActive(CanTransitionToPreviousState());
                m_ClothingCreatorContext.BackButton.onClick.AddListener(OnBackButtonClicked);
            }

            if (m_ClothingCreatorContext.BackButtonText != null)
            {
                m_ClothingCreatorContext.BackButtonText.text = BackButtonText;
            }
        }

        protected virtual void UpdateUI()
        {
            m_ClothingCreatorContext.NextButton.gameObject.SetActive(CanTransitionToNextState());
        }

        protected virtual void ClearUI()
        {
            if (m_ClothingCreatorContext.NextButton != null)
            {
                m_ClothingCreatorContext.NextButton.onClick.RemoveListener(OnNextButtonClicked);
            }

            if (m_ClothingCreatorContext.BackButton != null)
            {
                m_ClothingCreatorContext.BackButton.gameObject.SetActive(false);
                m_ClothingCreatorContext.BackButton.onClick.RemoveListener(OnBackButtonClicked);
            }
        }

        protected virtual void OnNextButtonClicked()
        {
            // Only sets the done flag inherited from State; nothing here switches the step
            // directly.
            m_IsDone = true;
        }

        protected virtual bool CanTransitionToNextState()
        {
            return true;
        }

        protected virtual void OnBackButtonClicked()
        {
            // Back switches the context straight to the previous step by ID instead of going
            // through the done flag.
            m_ClothingCreatorContext.SetCurrentState(GetPreviousStateId());
        }

        protected virtual bool CanTransitionToPreviousState()
        {
            return !string.IsNullOrEmpty(GetPreviousStateId());
        }

        /// <summary>
        /// Options are replaced and the default applied before onSet is attached, so when earlier
        /// listeners were cleared the handler fires exactly once, from SetDefaultDropdownOption.
        /// </summary>
        protected static void LoadDropdown(Dropdown dropdown, List<string> options, string defaultOption = null, UnityAction<int> onSet = null)
        {
            if (dropdown != null)
            {
                dropdown.interactable = true;
                dropdown.ClearOptions();
                dropdown.AddOptions(options);
                SetDefaultDropdownOption(dropdown, defaultOption, onSet);
                if (onSet != null)
                {
                    dropdown.onValueChanged.AddListener(onSet);
                }
            }
        }

        protected static void SetDefaultDropdownOption(Dropdown dropdown, string defaultOption = null, UnityAction<int> onSet = null)
        {
            // Falls back to index 0 when the default is null, empty or not among the options; the
            // handler is then invoked with the chosen index even if the value did not change.
            dropdown.value = 0;
            if (!string.IsNullOrEmpty(defaultOption))
            {
                var defaultOptionData = dropdown.options.Find(x => x.text == defaultOption);
                if (defaultOptionData != null)
                {
                    dropdown.value = dropdown.options.IndexOf(defaultOptionData);
                }
            }

            if (onSet != null)
            {
                onSet.Invoke(dropdown.value);
            }
        }

        protected static void ClearDropdown(Dropdown dropdown)
        {
            if (dropdown != null)
            {
                dropdown.interactable = false;
                dropdown.onValueChanged.RemoveAllListeners();
            }
        }

        protected List<string> GetColorRampOptions()
        {
            return m_ClothingCreatorContext.ColourFilter.ColourRampOptions;
        }

        /// <summary>
        /// The start value is set before the listeners are attached, so it triggers neither
        /// handler, and the input shows it unformatted until the first edit. The input reacts to
        /// onEndEdit, so typed text is applied only when editing finishes.
        /// </summary>
        protected static void LoadSlider(Slider slider, UnityAction<float> onSliderChanged, InputField input, UnityAction<string> onInputChanged, float defaultValue)
        {
            if (slider != null)
            {
                slider.value = defaultValue;
                slider.interactable = true;
                if (onSliderChanged != null)
                {
                    slider.onValueChanged.AddListener(onSliderChanged);
                }
            }

            if (input != null)
            {
                input.text = defaultValue.ToString();
                input.interactable = true;
                if (onInputChanged != null)
                {
                    input.onEndEdit.AddListener(onInputChanged);
                }
            }
        }

        protected static void ClearSlider(Slider slider, InputField input)
        {
            if (slider != null)
            {
                slider.interactable = false;
                slider.onValueChanged.RemoveAllListeners();
            }

            if (input != null)
            {
                input.interactable = false;
                input.onEndEdit.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Writing the text from code does not raise onEndEdit, so this does not loop back into the
        /// input handler.
        /// </summary>
        protected void OnSliderValueChanged(float value, InputField inputField, string decimalFormat = "")
        {
            if (inputField != null)
            {
                inputField.text = value.ToString(decimalFormat);
            }

            this.ClothingCreator.RefreshVisuals();
        }

        protected float OnInputValueChanged(string text, Slider slider, InputField inputField, string decimalFormat = "")
        {
            if (slider != null)
            {
                float value;
                // Text that is not a number keeps the slider's current value.
                if (!float.TryParse(text, out value))
                {
                    value = slider.value;
                }

                // Clamps to the slider's own range, e.g. "500" on a 0 to 360 slider gives 360.
                // Setting slider.value also raises the slider's listener, which rewrites the text
                // and applies the value as well.
                value = Mathf.Clamp(value, slider.minValue, slider.maxValue);
                slider.value = value;
                inputField.text = value.ToString(decimalFormat);

                this.ClothingCreator.RefreshVisuals();

                return value;
            }

            // Returns 0 when no slider is given, and callers apply that as the new value.
            Debug.LogError("Could not update slider with input value.");
            return 0.0f;
        }
    }
}
