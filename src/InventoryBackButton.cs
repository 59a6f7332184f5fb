/*
 * Adds nothing of its own; all of its behaviour comes from UIButton.
 */
using TelraTia.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;


using NorleRia.Dressup;
using NorleRia.Utilities;

public class InventoryBackButton : UIButton
{
}
