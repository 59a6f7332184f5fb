using TelraTia.Patterns;
using NorleRia.Alerts;
using NorleRia.GenericLogic.Buttons;
using NorleRia.Loadouts;
using UnityEngine;
using UnityEngine.SceneManagement;


using NorleRia.Dressup;
using NorleRia.Monitoring;
using NorleRia.Utilities;

/// <summary>
/// Declares no members of its own and behaves exactly as UIButton.
/// </summary>
public class InventoryBackButton : UIButton
{
}
