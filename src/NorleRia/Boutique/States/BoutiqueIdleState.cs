namespace NorleRia.Boutique
{
    /// <summary>
    /// The boutique waits for the player: clients, hints, the camera and the top bar answer
    /// touches. It ends when a tap leaves the boutique or an ad reward starts its payoff.
    /// </summary>
    public class BoutiqueIdleState : BoutiqueState
    {
        #region State overrides

        public override void OnBegin()
        {
            base.OnBegin();
            m_BoutiqueContext.OnIdleStateStarted();
        }

        #endregion
    }
}
