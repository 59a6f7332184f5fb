/*
 * Timeline event handlers: one plays the shared flash animation on one animator chosen by index
 * from a serialized list, and the other plays a sound effect by name.
 */
using TelraTia.LandanoAnimations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashTrigger : MonoBehaviour
{
    [SerializeField]
    private string m_FlashAnimationName;
    [SerializeField]
    private List<LandanoAnimator> m_FlashAnimations = new List<LandanoAnimator>();


    public void TimelineEventPlayFlashAnimation(int index)
    {
        // An index equal to or beyond the list's count plays nothing.
        if (index < m_FlashAnimations.Count)
        {
            var parameters = new Hashtable();
            // ClampForever keeps the animation on its last frame once it ends.
            parameters.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.ClampForever);
            m_FlashAnimations[index].Play(m_FlashAnimationName, parameters);
        }
    }

    public void TimelineEventPlayFlashSFX(string sfxName)
    {
        AudioManager.Instance.PlaySFX(sfxName);
    }
}
