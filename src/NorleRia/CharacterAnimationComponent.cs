/*
 * Drives one character's animation clips through its child LandanoAnimator, sorting the animator's
 * clips into categories by name prefix once in Awake and then choosing clips from those lists by
 * category, name, reaction or hashtag count. Most play calls first release any clip this character
 * had reserved in the shared exclusive list, then record the new clip and, for one-shot clips,
 * register OnAnimationEnded as the end callback. OnAnimationEnded brings the character back to a
 * looping idle, preferring an idle matched to a finished Hello_Idle clip, then the last idle
 * played, then a random one. A static table shared by every instance lets PlayExclusiveAnimation
 * keep characters from picking the same clip at once. Delayed starts are handled by freezing the
 * animator speed at 0 and restoring it from a coroutine.
 */
using System;
using NorleRia.Dressup.Clothing;
using System.Collections;
using System.Collections.Generic;
using TelraTia.LandanoAnimations;
using NorleRia.Dressup;
using NorleRia.Dressup.Progression;
using UnityEngine;

namespace NorleRia
{
	public class CharacterAnimationComponent : MonoBehaviour {
		public struct CharacterAnimation
		{
			/// <summary>
			/// Category the clip was resolved to; SetAnimationParams uses it to pick wrap mode and
			/// whether an end callback is attached.
			/// </summary>
			public eAnimation Animation;
			public string AnimationName;
		}
		/// <summary>
		/// Member names are turned into text with ToString and built into dress-up reaction clip
		/// names, so renaming one changes which clips are found.
		/// </summary>
		public enum eReaction{
			Happy,
			Neutral,
			Unhappy
		}
		public enum eAnimation
		{
			IDLE,
			DRESS_UP_REACTION,
			MANNEQUIIN,
			PAYOFF,
			PAYOFF_POSES,
			PHOTO_POSE,
			HELLO_IDLE,
		}

		/// <summary>
		/// As with eReaction, ToString of these members forms the first part of reaction clip
		/// names, e.g. Body in "Body_Happy".
		/// </summary>
		private enum eAnimationBodyPart
		{
			Arms,
			Body,
			Bottom,
			Head,
			Necklace,
			Purse,
		}
		
		/// <summary>
		/// Awake uses these prefixes with StartsWith, so a clip can land in more than one list:
		/// "Payoff_Poses_01" starts with both "Payoff" and "Payoff_Poses" and is added to PAYOFF
		/// and PAYOFF_POSES.
		/// </summary>
		private static readonly IDictionary<eAnimation, string> ANIMATIONS_NAME_PREFIX_MAP = new Dictionary<eAnimation, string>()
		{
			{ eAnimation.IDLE, "Idle" },
			{ eAnimation.DRESS_UP_REACTION, "InGame" },
			{ eAnimation.MANNEQUIIN, "Mannequin" },
			{ eAnimation.PAYOFF, "Payoff" },
			{ eAnimation.PAYOFF_POSES, "Payoff_Poses" },
			{ eAnimation.PHOTO_POSE, "Pose" },
			{ eAnimation.HELLO_IDLE, "Hello_Idle" },
		};

		private const string DEFAULT_IDLE_ANIMATION = "Idle_01";

		/// <summary>
		/// The set for each body part holds clothing type strings; PlayDressUpReaction looks for
		/// the added item's type in these sets, and for jewelry it compares the item's main subtype
		/// to the literal "BRACELET" and "NECKLACE".
		/// </summary>
		private static readonly IDictionary<eAnimationBodyPart, HashSet<string>> ANIMATION_PART_TO_CLOTHING_TYPE = new Dictionary<eAnimationBodyPart, HashSet<string>>()
		{
			{ eAnimationBodyPart.Arms, new HashSet<string>(){"BRACELET" }},
			{ eAnimationBodyPart.Body, new HashSet<string>(){eClothingCategory.TOP.Value, eClothingCategory.DRESS.Value}},
			{ eAnimationBodyPart.Bottom, new HashSet<string>(){eClothingCategory.BOTTOM.Value, eClothingCategory.FOOT.Value, eClothingCategory.SOCKS.Value}},
			{ eAnimationBodyPart.Head, new HashSet<string>(){eClothingCategory.HAT.Value, eClothingCategory.HAIR.Value}},
			{ eAnimationBodyPart.Necklace, new HashSet<string>(){"NECKLACE", eClothingCategory.GLASSES.Value}},
			{ eAnimationBodyPart.Purse, new HashSet<string>(){eClothingCategory.BAG.Value}}
		};

		/// <summary>
		/// Suffixes are matched with Contains anywhere in a clip name, not only at its end.
		/// </summary>
		private const string DRESS_UP_PAYOFF_HAPPY_SUFFIX = "_Happy";
		private const string DRESS_UP_PAYOFF_NEUTRAL_SUFFIX = "Neutral";
		private const string DRESS_UP_PAYOFF_VERY_HAPPY_SUFFIX = "_VeryHappy";
		private const string DRESS_UP_PAYOFF_FUNKY_SUFFIX = "Funky";
		
		/// <summary>
		/// Hashtag counts from 1 up to this value inclusive pick the happy payoff; larger counts
		/// pick the very happy one.
		/// </summary>
		private const int DRESS_UP_PAYOFF_HAPPY_HASHTAG_THRESHOLD = 3;

		private LandanoAnimator m_Animator;
		
		private CharacterAnimation m_CurrentAnimationPlaying;
		/// <summary>
		/// Set from the queue flag only by non-idle, non-MANNEQUIIN plays in SetAnimationParams,
		/// and cleared whenever a clip ends.
		/// </summary>
		private bool m_HasQueuedAnimation;
		
		public bool HasQueuedAnimation { get
		{
			return m_HasQueuedAnimation;
		} }
		/// <summary>
		/// Filled once in Awake; a category key exists only if at least one clip matched its
		/// prefix.
		/// </summary>
		private Dictionary<eAnimation, List<string>> m_Animations = new Dictionary<eAnimation, List<string>>();
		/// <summary>
		/// Static, so every character in the scene shares it. It maps each animation type to the
		/// clip names currently played through PlayExclusiveAnimation, and other characters avoid
		/// picking those names.
		/// </summary>
		private static Dictionary<eAnimation, List<string>> m_ExclusiveAnimationsPlaying = new Dictionary<eAnimation,List<string>>();
		// Whether the current clip was reserved through PlayExclusiveAnimation and not released yet.
		private bool m_IsCurrentAnimationExclusive;
		/// <summary>
		/// Remembered so OnAnimationEnded can go back to the same idle rather than a random one.
		/// </summary>
		private string m_LastPlayedIdle = string.Empty;

		void Awake()
		{
			m_Animator = GetComponentInChildren<LandanoAnimator>();
			if(m_Animator != null)
			{
				// Automatic playback stays off until an idle is chosen as the default in
				// PlayDefaultIdle or PlayMatchingIdleAnimation.
				m_Animator.PlayAutomatically = false;
				m_Animator.PlayDefaultAnimation();
				m_Animator.Stop();		
				foreach(var clip in m_Animator.AllAnimations)
				{
					foreach(var kvp in ANIMATIONS_NAME_PREFIX_MAP)
					{
						if(clip.name.StartsWith(kvp.Value))
						{
							if(!m_Animations.ContainsKey(kvp.Key))
							{
								m_Animations.Add(kvp.Key, new List<string>());
							}
							m_Animations[kvp.Key].Add(clip.name);
						}
					}
				}
			}			
			m_CurrentAnimationPlaying = new CharacterAnimation();
		}
		
		/// <summary>
		/// Plays "Idle_01" and also makes it the animator's default, so the animator can fall back
		/// to it on its own.
		/// </summary>
		public void PlayDefaultIdle()
		{
			PlayAnimation(DEFAULT_IDLE_ANIMATION);
			m_Animator.DefaultAnimations = new AnimationClip[] {m_Animator.GetAnimationClip(DEFAULT_IDLE_ANIMATION, false)};
			m_Animator.PlayAutomatically = true;
		}
		
		/// <summary>
		/// Reverse-looks up the category holding this name, taking the first match; a name found in
		/// no list is treated as IDLE and so loops with no end callback.
		/// </summary>
		public void PlayAnimation(string animationName, bool isQueued = false)
		{
			Cleanup();
			
			if(m_Animator != null)
			{
				eAnimation animation = eAnimation.IDLE;
				foreach(var kvp in m_Animations)
				{
					if(kvp.Value.Contains(animationName))
					{
						animation = kvp.Key;
						break;
					}
				}
				
				PlayAnimationByName(animation, animationName, isQueued);
			}			
			else
			{
				OnAnimationEnded();
			}
		}

		/// <summary>
		/// Picks a random clip of the category from a copy of its list, so the stored list is never
		/// changed.
		/// </summary>
		public void PlayAnimation(eAnimation animation)
		{
			Cleanup();
			
			if(m_Animator != null)
			{	
				List<string> characterAnimations = new List<string>(m_Animations[animation]);
				if(characterAnimations.Count == 0)
				{
					Debug.LogError("There are no animations of type: " + animation);
					OnAnimationEnded();
					return;
				}
				PlayRandomAnimation(animation, characterAnimations);
			}			
			else
			{
				OnAnimationEnded();
			}
		}
		
		/// <summary>
		/// Returns the chosen clip name, or an empty string when there is no animator or no clip.
		/// Cleanup runs first, so this character's own previous reservation is released and that
		/// clip can be picked again.
		/// </summary>
		public String PlayExclusiveAnimation(eAnimation animation, float delay = 0f)
		{
			Cleanup();			
			String selectedAnimation = "";
			if(m_Animator != null)
			{				
				List<string> availableAnimations = new List<string>(m_Animations[animation]);
				if(availableAnimations.Count == 0)
				{
					Debug.LogError("There are no animations of type: " + animation);
					OnAnimationEnded();
					return selectedAnimation;
				}
				else
				{
					if(m_ExclusiveAnimationsPlaying.ContainsKey(animation))
					{
						foreach(var animationName in m_ExclusiveAnimationsPlaying[animation])
						{
							if(availableAnimations.Contains(animationName))
							{
								availableAnimations.Remove(animationName);
							}
						}
					}
					
					//If this is true, it means that there's not enough animations to cover the entire scene 
					if(availableAnimations.Count == 0)
					{						
						Debug.LogError("There's not enough animations of type: " + animation + "to play exculsively. Choosing a random from the original list.");
						availableAnimations.AddRange(m_Animations[animation]);
					}
					
					selectedAnimation = PlayRandomAnimation(animation, availableAnimations);
					if(!m_ExclusiveAnimationsPlaying.ContainsKey(animation))
					{
						m_ExclusiveAnimationsPlaying.Add(animation, new List<string>());
					}
					
					m_ExclusiveAnimationsPlaying[animation].Add(selectedAnimation);
					m_IsCurrentAnimationExclusive = true;

					// A delayed play still waiting would start this clip early.
					StopAllCoroutines();
					// With a delay the clip starts frozen at speed 0 and PlayAfterDelay sets speed
					// 1 once the delay has passed.
					if(delay > 0f)
					{
						m_Animator.Speed = 0f;
						StartCoroutine(PlayAfterDelay(delay));
					}
					else
					{
						m_Animator.Speed = 1f;
					}
				}
			}			
			else
			{
				OnAnimationEnded();
			}			
			return selectedAnimation;
		}
		
		/// <summary>
		/// Stop releases any reservation, then the default idle is played and frozen on its current
		/// frame by setting speed to 0.
		/// </summary>
		public void PlayStaticPose(){
			Stop ();
			// A delayed play still waiting would unfreeze the pose.
			StopAllCoroutines ();
			PlayDefaultIdle ();
			m_Animator.Speed = 0f;
		}
		
		/// <summary>
		/// Picks the reaction from the two completion results: a hard result of SUCCESS or NEUTRAL
		/// gives Happy when the soft result is SUCCESS and Neutral otherwise; any other hard result
		/// gives Unhappy.
		/// </summary>
		public void PlayDressUpReaction(NorleRia.Dressup.Progression.DressUpProgression.eHardRequirementCompletion hardRequirementCompletion, NorleRia.Dressup.Progression.DressUpProgression.eSoftRequirementCompletion softRequirementCompletion, ClothingData addedClothing)
		{
			Cleanup();
			
			eReaction currentReaction = eReaction.Unhappy;
			
			switch(hardRequirementCompletion)
			{
				case NorleRia.Dressup.Progression.DressUpProgression.eHardRequirementCompletion.SUCCESS:
				case NorleRia.Dressup.Progression.DressUpProgression.eHardRequirementCompletion.NEUTRAL:
					currentReaction = softRequirementCompletion == NorleRia.Dressup.Progression.DressUpProgression.eSoftRequirementCompletion.SUCCESS ? eReaction.Happy : eReaction.Neutral;
					break;
				default:
					break;
			}

			eClothingCategory broadClothingType = eClothingCategory.GetBroadCategory(addedClothing.ClothingType);
			string type = broadClothingType.Value;
			if(broadClothingType == eClothingCategory.JEWELRY)
			{
				type = addedClothing.GetMainSubtype();
			}			
		
			// Stays empty when the item's type is in no set, giving a variant such as "_Happy"
			// that is then searched for on its own.
			string animationBodyPart = string.Empty;
			foreach(var kvp in ANIMATION_PART_TO_CLOTHING_TYPE)
			{
				if(kvp.Value.Contains(type))
				{
					animationBodyPart = kvp.Key.ToString();
					break;
				}
			}
			
			// Example: a TOP item with hard SUCCESS and soft SUCCESS gives "Body_Happy", and the
			// first DRESS_UP_REACTION clip whose name contains it is played.
			string animationVariant = animationBodyPart + "_" + currentReaction;
			
			string animationToPlay = string.Empty;
			
			foreach(var animation in m_Animations[eAnimation.DRESS_UP_REACTION])
			{
				if(animation.Contains(animationVariant))
				{
					animationToPlay = animation;
					break;
				}
			}
			
			// When no clip matches, nothing new plays, m_CurrentAnimationPlaying is not updated
			// and the reaction event is not fired.
			if(!string.IsNullOrEmpty(animationToPlay))
			{
				Hashtable animationParams = new Hashtable();			
				animationParams.Add(LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK, new Action<string>(OnAnimationEnded));
				m_Animator.Play(animationToPlay, animationParams);
				m_Animator.Speed = 1f;
				
				GameEvents.Fire(NorleRia.Dressup.DressupEvent.CharacterClothingReaction, this, currentReaction);
			}		
		}
		
		/// <summary>
		/// Example: 0 hashtags picks clips containing "Neutral", 2 picks "_Happy", and 5 or any
		/// negative count falls to "_VeryHappy". One matching clip is played at random.
		/// </summary>
		public void PlayDressUpPayoff(int hashtagUsed, Action<string> onAnimationEnded)
		{
			string animationSuffix = string.Empty;
			
			if(hashtagUsed == 0)
			{
				animationSuffix = DRESS_UP_PAYOFF_NEUTRAL_SUFFIX;
			}
			else if(hashtagUsed > 0 && hashtagUsed <= DRESS_UP_PAYOFF_HAPPY_HASHTAG_THRESHOLD)
			{
				animationSuffix = DRESS_UP_PAYOFF_HAPPY_SUFFIX;
			}
			else
			{
				animationSuffix = DRESS_UP_PAYOFF_VERY_HAPPY_SUFFIX;
			}
			
			List<string> payoffAnimations = new List<string>();
			foreach(var animation in m_Animations[eAnimation.PAYOFF])
			{
				if(animation.Contains(animationSuffix))
				{
					payoffAnimations.Add(animation);
				}
			}
			
			if(payoffAnimations.Count > 0)
			{
				Hashtable animationParams = new Hashtable();	
				
				// The caller's callback is added first, so it runs before OnAnimationEnded sends
				// the character back to idle; if no clip matches, neither callback is ever called.
				onAnimationEnded += OnAnimationEnded;
				animationParams.Add(LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK, onAnimationEnded);
				m_Animator.Play(payoffAnimations[UnityEngine.Random.Range(0, payoffAnimations.Count)], animationParams);
				m_Animator.Speed = 1f;
			}
		}
		
		/// <summary>
		/// Returns one pose per entry in FlowManager.SCREENSHOT_KEYS, drawn without repeats from
		/// poses whose names contain "_Happy" when any hashtag was used and "Neutral" otherwise,
		/// then overwrites one random slot with a random pose containing "Funky". This needs at
		/// least that many candidate poses and at least one Funky pose.
		/// </summary>
		public List<string> GetRandomizedPhotoPoses(int hashtagUsed)
		{
			List<string> photoPoses = new List<string>();			
			string animationSuffix = string.Empty;
			if(hashtagUsed > 0)
			{
				animationSuffix = DRESS_UP_PAYOFF_HAPPY_SUFFIX;
			}
			else
			{
				animationSuffix = DRESS_UP_PAYOFF_NEUTRAL_SUFFIX;
			}
			
			List<string> possibleAnimations = new List<string>();
			foreach(var animation in m_Animations[eAnimation.PHOTO_POSE])
			{
				if(animation.Contains(animationSuffix))
				{
					possibleAnimations.Add(animation);
				}
			}
			int randomIndex = 0;
			
			for(int i = 0; i < FlowManager.SCREENSHOT_KEYS.Count; i++)
			{
				randomIndex = UnityEngine.Random.Range(0, possibleAnimations.Count);
				photoPoses.Add(possibleAnimations[randomIndex]);
				// Removing the picked entry is what keeps the returned poses distinct; e.g. 4 keys
				// and 6 candidates give 4 different poses.
				possibleAnimations.RemoveAt(randomIndex);
			}
			
			possibleAnimations.Clear();
			
			foreach(var animation in m_Animations[eAnimation.PHOTO_POSE])
			{
				if(animation.Contains(DRESS_UP_PAYOFF_FUNKY_SUFFIX))
				{
					possibleAnimations.Add(animation);
				}
			}
			
			randomIndex = UnityEngine.Random.Range(0, possibleAnimations.Count);
			
			int randomPoseIndex = UnityEngine.Random.Range(0, photoPoses.Count);
			
			photoPoses[randomPoseIndex] = possibleAnimations[randomIndex];
			
			return photoPoses;
		}

		/// <summary>
		/// Draws from every PHOTO_POSE clip, with no suffix filter.
		/// </summary>
		public void PlayRandomPhotoPose()
		{
			List<string> possibleAnimations = m_Animations[eAnimation.PHOTO_POSE];
			int randomIndex = UnityEngine.Random.Range(0, possibleAnimations.Count);
			PlayPhotoPose(possibleAnimations[randomIndex]);
		}

		/// <summary>
		/// ClampForever holds the last frame and no end callback is attached, so the pose stays
		/// until another call replaces it.
		/// </summary>
		public void PlayPhotoPose(string animation)
		{
			Stop();
			Hashtable animationParams = new Hashtable();				
			animationParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.ClampForever);
			m_Animator.Play(animation, animationParams);
			m_Animator.Speed = 1f;
		}

		/// <summary>
		/// Unlike PlayPhotoPose this neither stops the animator nor releases an exclusive
		/// reservation before playing.
		/// </summary>
		public void PlayPayoffPhotoPoseAnimations()
		{
			Hashtable animationParams = new Hashtable();				
			animationParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.ClampForever);
			int randomIndex = UnityEngine.Random.Range(0, m_Animations[eAnimation.PAYOFF_POSES].Count);
			string animation = m_Animations[eAnimation.PAYOFF_POSES][randomIndex];
			m_Animator.Play(animation, animationParams);
			m_Animator.Speed = 1f;
		}

		public void Stop()
		{
			m_Animator.Stop();
			Cleanup();
		}

		private string PlayRandomAnimation(eAnimation animation, List<string> possibleAnimations)
		{
			string selectedAnimation = possibleAnimations[UnityEngine.Random.Range(0, possibleAnimations.Count)];
			PlayAnimationByName(animation, selectedAnimation);
			return selectedAnimation;
		}
		
		/// <summary>
		/// Records the clip as current before playing, so a later Cleanup or end callback acts on
		/// this clip.
		/// </summary>
		private void PlayAnimationByName(eAnimation animation, string animationName, bool isQueued = false)
		{
			m_CurrentAnimationPlaying.Animation = animation;
			m_CurrentAnimationPlaying.AnimationName = animationName;
            if (animation == eAnimation.IDLE)
            {
                m_LastPlayedIdle = animationName;
            }
	
			Hashtable animatorParams;
			SetAnimationParams(animation, out animatorParams, isQueued);
			m_Animator.Play(animationName, animatorParams);
		}
		
		private IEnumerator PlayAfterDelay(float delay)
		{			
			yield return new WaitForSeconds(delay);
			m_Animator.Speed = 1f;
		}


		private void Cleanup()
		{
			RemoveCurrentAnimationFromExclusiveList();
		}

		/// <summary>
		/// IDLE loops and MANNEQUIIN holds its last frame; neither gets an end callback nor changes
		/// m_HasQueuedAnimation. Every other category plays once, may be queued, and calls
		/// OnAnimationEnded when done.
		/// </summary>
		private void SetAnimationParams(eAnimation animation, out Hashtable animatorParams, bool isQueued = false)
		{
			animatorParams = new Hashtable();		
			if(animation == eAnimation.IDLE)
			{
				animatorParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
			}
			else if(animation == eAnimation.MANNEQUIIN)
			{
				animatorParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.ClampForever);
			}
			else
			{
				m_HasQueuedAnimation = isQueued;
				
				animatorParams.Add(LandanoAnimator.eAnimationParameters.QUEUE, isQueued);
				animatorParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Once);
				animatorParams.Add(LandanoAnimator.eAnimationParameters.CLIP_ENDED_CALLBACK, new Action<string>(OnAnimationEnded));
			}
		}
		
		private void OnAnimationEnded(string previousAnimation = null)
		{
			m_HasQueuedAnimation = false;

			RemoveCurrentAnimationFromExclusiveList();

			// Without an animator there is no idle to return to, and playing one would end here
			// again.
			if(m_Animator == null)
			{
				return;
			}
			
			// A finished Hello_Idle clip hands over to the idle with the same name ending;
			// otherwise the last idle is replayed, and a random idle is used only when none has
			// been played yet.
			if(!string.IsNullOrEmpty(previousAnimation) && previousAnimation.StartsWith(ANIMATIONS_NAME_PREFIX_MAP[eAnimation.HELLO_IDLE]))
			{
				PlayMatchingIdleAnimation(previousAnimation);
			}
			else if(!string.IsNullOrEmpty(m_LastPlayedIdle))
			{
				// The stored name is found in the IDLE list, so it loops and does not call back
				// here again.
				PlayAnimation(m_LastPlayedIdle);
			}
			else
			{
				PlayAnimation(eAnimation.IDLE);
			}
		}

		/// <summary>
		/// Example: "Hello_Idle_03" splits on '_' to the ending "03", and the first IDLE clip whose
		/// last segment is also "03", such as "Idle_03", is played looping and set as the
		/// animator's default.
		/// </summary>
		private void PlayMatchingIdleAnimation(string previousAnimation)
		{
			Cleanup();			
			if(m_Animator != null)
			{				
				Hashtable animatorParams = new Hashtable();			
				animatorParams.Add(LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
				
				string[] animationSplit = previousAnimation.Split('_');
				
				string suffixToCompare = animationSplit[animationSplit.Length - 1];
				
				string selectedAnimation = string.Empty;
				
				for(int i = 0; i < m_Animations[eAnimation.IDLE].Count; i++ )
				{
					animationSplit = m_Animations[eAnimation.IDLE][i].Split('_');
					
					if(suffixToCompare.CompareTo(animationSplit[animationSplit.Length - 1]) == 0)
					{
						selectedAnimation = m_Animations[eAnimation.IDLE][i];
						break;
					}
				}
				
				if(!string.IsNullOrEmpty(selectedAnimation))
				{
					m_CurrentAnimationPlaying.Animation = eAnimation.IDLE;
					m_CurrentAnimationPlaying.AnimationName = selectedAnimation;
					
					m_LastPlayedIdle = selectedAnimation;
					
					m_Animator.Play(selectedAnimation, animatorParams);					
					m_Animator.Speed = 1f;
					
					m_Animator.DefaultAnimations = new AnimationClip[] {m_Animator.GetAnimationClip(selectedAnimation, false)};
					m_Animator.PlayAutomatically = true;
				}
				else
				{
					Debug.LogError("Could not find a matching animation for " + previousAnimation);
					// With a null name, OnAnimationEnded skips the Hello_Idle branch and falls
					// back to the last idle or a random one.
					OnAnimationEnded();
				}
			}			
			else
			{
				OnAnimationEnded();
			}
		}

		private void RemoveCurrentAnimationFromExclusiveList()
		{
			// Only a clip this character reserved is released, and only once. Nothing is recorded
			// before the first play, because the struct starts with a null name.
			if(m_IsCurrentAnimationExclusive && !string.IsNullOrEmpty(m_CurrentAnimationPlaying.AnimationName))
			{
				if(m_ExclusiveAnimationsPlaying.ContainsKey(m_CurrentAnimationPlaying.Animation))
				{
					m_ExclusiveAnimationsPlaying[m_CurrentAnimationPlaying.Animation].Remove(m_CurrentAnimationPlaying.AnimationName);
				}
			}
			m_IsCurrentAnimationExclusive = false;
		}
	}	
}
