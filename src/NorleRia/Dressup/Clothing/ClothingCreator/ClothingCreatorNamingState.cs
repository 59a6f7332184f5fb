/*
 * Runs the first clothing creator step, where one text field loads an existing clothing by ID as
 * it is typed and another sets the ID the clothing is saved under. Both fields accept only
 * letters, digits, underscore and hyphen, and Next is shown only while the load field is not
 * empty. Listeners added in SetupUI are removed in ClearUI.
 */
namespace NorleRia.Dressup.Clothing.ClothingCreator
{
    using System.Text.RegularExpressions;
    using UnityEngine;
    using UnityEngine.UI;

    public class ClothingCreatorNamingState : ClothingCreatorState
    {
        protected override string StateSubtitleText
        {
            get
            {
                return "Clothing Id";
            }
        }

        [SerializeField]
        private InputField m_FileName_Load;
        [SerializeField]
        private InputField m_FileName_Save;

        public override string GetNextStateId()
        {
            return eClothingCreatorStateId.PART_SELECTION_STATE;
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            if (m_FileName_Load != null)
            {
                m_FileName_Load.interactable = true;
                // Hooked to every edit, so TryLoadClothing runs for each partial ID, e.g. "s",
                // "sh", "shi" while typing "shirt".
                m_FileName_Load.onValueChanged.AddListener(OnNameInputValueChanged);
                m_FileName_Load.onValidateInput = OnNameInputValidateInput;
                m_FileName_Load.text = ClothingCreator.ClothingId;
            }

            if (m_FileName_Save != null)
            {
                m_FileName_Save.interactable = true;
                m_FileName_Save.onValueChanged.AddListener(OnFileNameChanged);
                m_FileName_Save.onValidateInput = OnNameInputValidateInput;
                m_FileName_Save.text = ClothingCreator.ClothingId;
            }
        }

        protected override void ClearUI()
        {
            base.ClearUI();

            if (m_FileName_Load != null)
            {
                m_FileName_Load.interactable = false;
                m_FileName_Load.onValueChanged.RemoveListener(OnNameInputValueChanged);
                m_FileName_Load.onValidateInput = null;
            }

            if (m_FileName_Save != null)
            {
                m_FileName_Save.interactable = false;
                m_FileName_Save.onValueChanged.RemoveListener(OnFileNameChanged);
                m_FileName_Save.onValidateInput = null;
            }
        }

        /// <summary>
        /// UpdateUI calls this each update, so the Next button appears as soon as the load field
        /// holds one character.
        /// </summary>
        protected override bool CanTransitionToNextState()
        {
            return m_FileName_Load.text.Length > 0;
        }

        private void OnNameInputValueChanged(string text)
        {
            ClothingCreator.TryLoadClothing(text);
        }

        private void OnFileNameChanged(string text)
        {
            ClothingCreator.ClothingId = text;
        }

        /// <summary>
        /// Unity drops a typed character when this returns '\0'; the regex is tested on that single
        /// character, so "a" or "-" is kept and a space or "." is dropped.
        /// </summary>
        private char OnNameInputValidateInput(string text, int charIndex, char addedChar)
        {
            return m_NameRegex.IsMatch(addedChar.ToString()) ? addedChar : '\0';
        }

        private static Regex m_NameRegex = new Regex("^[a-zA-Z\\d_\\-]");
    }
}
