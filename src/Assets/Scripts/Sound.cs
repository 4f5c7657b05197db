/*
 * Plays one-shot sounds through the shared Main.SoundSource, either from a given clip or from a
 * clip loaded by its SoundType name.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Sound : MonoBehaviour
    {
        /// <summary>
        /// Each member name is also a clip file name under the Resources Sounds folder.
        /// </summary>
        public enum SoundType {
            None,
            Button_press_stone,
            Button_select_stone,
            Wall_damaged_armor,
            Wall_damaged_health,
            Spell_thunderstorm_cast_start,
            Niceplay_clash,
            Swing_1,
            Swing_2,
            Start_game_skeleton_voice
        }
    
        private const string SoundsFolderPrefix = "Sounds/";

        public static void ResetSound() {
        }

        public static void PlaySound(AudioClip clip) {
            PlaySoundFunc(clip, 1.0f);
        }

        public static void PlaySound(AudioClip clip, float volume) {
            PlaySoundFunc(clip, volume);
        }

        /// <summary>
        /// Loads the clip from Resources on every call, so SoundType.Swing_1 loads Sounds/Swing_1;
        /// a missing resource, or one that is not an AudioClip, gives null.
        /// </summary>
        public static void PlaySound(SoundType typeOfSound) {
            AudioClip clip = Resources.Load(SoundsFolderPrefix + typeOfSound) as AudioClip;
            PlaySoundFunc(clip, 1.0f);
        }

        public static void PlaySound(SoundType typeOfSound, float volume) {
            AudioClip clip = Resources.Load(SoundsFolderPrefix + typeOfSound) as AudioClip;
            PlaySoundFunc(clip, volume);
        }

        /// <summary>
        /// PlayOneShot lets several clips overlap on the one source; volume scales the clip, and
        /// the overloads without it pass 1.
        /// </summary>
        private static void PlaySoundFunc(AudioClip clip, float volume) {
            Main.SoundSource.PlayOneShot(clip, volume);
        }
    }
}
