/*
 * Plays answer feedback sounds through one AudioSource. BasicMode sets isSuperPositive on a fast
 * correct answer. The next positive sound then uses the super-fast clip and clears the flag; a
 * negative sound also clears it.
 */
using UnityEngine;

namespace MathMVP.Managers
{
    public class SoundManager : MonoBehaviour
    {
        public AudioClip PositiveSound;
        public AudioClip PositiveSuperFastSound;
        public AudioClip NegativeSound;
        public AudioSource Player;
        // used to check if the player is super quick
        public bool isSuperPositive = false;

        private void Awake()
        {
            // Each clip plays once rather than looping.
            Player.loop = false;
        }

        public void PlayPositiveSound()
        {
            if (isSuperPositive)
            {
                Player.clip = PositiveSuperFastSound;
                isSuperPositive = false;
            }
            else
            {
                Player.clip = PositiveSound;
            }
            Player.Play();
        }
        
        public void PlayNegativeSound()
        {
            // Dont keep the super flag.
            if (isSuperPositive)
            {
                isSuperPositive = false;
            }
            Player.clip = NegativeSound;
            Player.Play();
        }
        
    }
}
