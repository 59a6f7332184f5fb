/*
 * Empty MonoBehaviour component; attaching it adds no behavior of its own.
 */
using UnityEngine;

namespace Landano.Advertisements.Debugging
{
    public class ToggleAdvertisementConsoleButton : MonoBehaviour
    {
    }
}
