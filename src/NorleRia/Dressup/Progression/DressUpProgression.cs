namespace NorleRia.Dressup.Progression
{
    /// <summary>
    /// How far the worn clothes meet a request.
    /// </summary>
    public class DressUpProgression
    {
        #region Definitions

        /// <summary>
        /// How the worn clothes meet the request's hard requirements.
        /// </summary>
        public enum eHardRequirementCompletion
        {
            FAIL,
            NEUTRAL,
            SUCCESS,
        }

        /// <summary>
        /// How the worn clothes meet the request's hashtags.
        /// </summary>
        public enum eSoftRequirementCompletion
        {
            FAIL,
            NEUTRAL,
            SUCCESS,
        }

        #endregion
    }
}
