namespace NorleRia.BI
{
    /// <summary>
    /// The rewarded-ad telemetry of a screen: each time the top bar shows its ads button, that the
    /// player was offered an ad.
    /// </summary>
    public class AdTelemetry : TelemetryTracker, IObserver
    {
        #region Constructors

        public AdTelemetry()
        {
            SingletonComponent<TopBarManager>.Instance.RegisterObserver(this);
        }

        #endregion

        #region TelemetryTracker overrides

        public override void Clean()
        {
            base.Clean();
            SingletonComponent<TopBarManager>.Instance.UnregisterObserver(this);
        }

        #endregion

        #region IObserver

        public void OnNotify(ISubject subject, object args)
        {
            Telemetry.WatchAdButtonDisplayed();
        }

        #endregion
    }
}
