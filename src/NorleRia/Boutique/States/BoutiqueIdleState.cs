using NorleRia.FameSystem;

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
            // The phone comes in once the player has fame, and opens the feed.
            if (FameManager.Instance.TotalFame > 0)
            {
                CellphoneAnimator.Instance.SetButtonAction("GO_TO_SOCIAL_FEED");
                CellphoneAnimator.Instance.Show(false);
            }
        }

        #endregion
    }
}
