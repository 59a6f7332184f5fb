using UnityEngine;

namespace TelraTia.LandanoAnimations
{
    /// <summary>
    /// Plays the animations of a character's sprites. The character's part cache keeps it; the
    /// animation issue gives it its members.
    /// </summary>
    public class LandanoAnimator : MonoBehaviour
    {
    }
}
