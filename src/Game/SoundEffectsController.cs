/*
 * Plays one of five short game sounds through a single AudioSource, choosing the clip by enum
 * value. Other code reaches it through the static Instance, which is set only when Awake runs, so
 * calls through Instance need this component to have awakened first.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Each member picks one of the serialized clip fields below in PlayEffect.
    /// </summary>
    public enum SoundEffectsTypes
    {
        ClaimReward, JackPot, NewDesignBought, GrabReward, Notification
    }

    /// <summary>
    /// Plays the short sounds of the game through one audio source.
    /// </summary>
    public class SoundEffectsController : MonoBehaviour
    {
        /// <summary>
        /// Null until the first Awake. After that it holds the last component that awoke.
        /// </summary>
        public static SoundEffectsController Instance { get; private set; }

        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip claimReward;
        [SerializeField] private AudioClip jackPot;
        [SerializeField] private AudioClip newDesignBought;
        [SerializeField] private AudioClip grabReward;
        [SerializeField] private AudioClip notification;

        // --------------------
        // API
        // --------------------
        public void PlayEffect(SoundEffectsTypes type)
        {
            // Stays null for a value no case matches, such as an integer cast outside the five
            // members.
            AudioClip clip = null;
            switch (type)
            {
                case SoundEffectsTypes.ClaimReward:
                    clip = claimReward;
                    break;
                case SoundEffectsTypes.JackPot:
                    clip = jackPot;
                    break;
                case SoundEffectsTypes.NewDesignBought:
                    clip = newDesignBought;
                    break;
                case SoundEffectsTypes.GrabReward:
                    clip = grabReward;
                    break;
                case SoundEffectsTypes.Notification:
                    clip = notification;
                    break;
            }
            // PlayOneShot lets clips overlap on the one source instead of cutting off a sound that
            // is already playing.
            audioSource.PlayOneShot(clip);
        }

        // --------------------
        // CONSTRUCT
        // --------------------
        private void Awake()
        {
            // Overwrites any earlier instance, so with several in a scene the last one awakened
            // wins.
            Instance = this;
        }
    }
}
