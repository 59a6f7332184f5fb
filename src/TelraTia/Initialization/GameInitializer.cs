namespace TelraTia.Initialization
{
    /// <summary>
    /// Responsible for initializing global systems in the right order.
    /// It should be setup once on a single GameInitializer GameObject.
    /// </summary>
    public abstract class GameInitializer : ScriptableInitializer {

        /// <summary>
        /// A desendent must implement this to complete initialization.
        /// </summary>
        protected abstract void InitializeGame();

        /// <summary>
        /// Invokes Success/Failure events depending on result.
        /// </summary>
        public override void Initialize() {
            // OnSuccess runs only if InitializeGame returns normally; any exception reports
            // OnFailure and is rethrown so the caller still sees it.
            try {
                InitializeGame();
                OnSuccess();
            } catch {
                OnFailure();
                throw;
            }
        }
    }
}
