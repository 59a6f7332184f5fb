using UnityEngine;

namespace NorleRia.Inventory
{
    /// <summary>
    /// The button of a clothing category in the inventory browser.
    /// </summary>
    public class CategoryButton : MonoBehaviour
    {
    }
}
