using UnityEngine;
using NorleRia.Dressup.Body;

namespace NorleRia
{
    /// <summary>
    /// A character which holds all the information about how a character placed in the game world
    /// should look and act.
    /// </summary>
    public class Character : MonoBehaviour
    {
        /// <summary>
        /// Contains all the parts that together make up the character.
        /// </summary>
        [SerializeField]
        private CharacterPartCache m_PartCache;

        /// <summary>
        /// The animation component that controls what animation the character is playing.
        /// </summary>
        private CharacterAnimationComponent m_AnimationComponent;

        /// <summary>
        /// Fetches the part cache for this character which provides access to all
        /// individual parts (via their categories) that make up this character.
        /// </summary>
        /// <value>The part cache.</value>
        public CharacterPartCache PartCache
        {
            get
            {
                // Set in the inspector through the serialized field; null if left unset.
                return m_PartCache;
            }
        }

        /// <summary>
        /// Gets the animation component for this character.
        /// </summary>
        /// <value>The animation component.</value>
        public CharacterAnimationComponent AnimationComponent
        {
            get
            {
                return m_AnimationComponent;
            }
        }

        /// <summary>
        /// Called when the instances were initialized.
        /// </summary>
        private void Awake()
        {
            // Looks only on this GameObject. AnimationComponent stays null until Awake has run, or
            // when no such component is attached.
            m_AnimationComponent = GetComponent<CharacterAnimationComponent>();
        }
    }
}
