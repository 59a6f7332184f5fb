using NorleRia.FameSystem;

namespace NorleRia.Boutique
{
    /// <summary>
    /// The fame that reaches no new reward is paid off, and the flow goes on.
    /// </summary>
    public class BoutiqueRemainingFameState : BoutiqueState
    {
        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            FameManager.Instance.PayOff();
            m_IsDone = true;
        }

        #endregion
    }
}
