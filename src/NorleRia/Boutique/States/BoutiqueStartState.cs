namespace NorleRia.Boutique
{
    /// <summary>
    /// The boutique's first state: the flow goes on at once to the state after it.
    /// </summary>
    public class BoutiqueStartState : BoutiqueState
    {
        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            m_IsDone = true;
        }

        #endregion
    }
}
