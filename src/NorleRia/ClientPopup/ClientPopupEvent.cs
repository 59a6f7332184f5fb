namespace NorleRia.ClientPopup
{
    /// <summary>
    /// The client popup's game events.
    /// </summary>
    public class ClientPopupEvent : TypeSafeEnum
    {
        public static readonly ClientPopupEvent OnBubbleExited = new ClientPopupEvent();

        /// <summary>
        /// How the player left a request bubble.
        /// </summary>
        public enum eExitType
        {
            Go,
        }
    }
}
