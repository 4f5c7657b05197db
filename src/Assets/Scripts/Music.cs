/*
 * Plays game music on two child AudioSources named "0" and "1", tracking which one is leading.
 * Awake registers the object with Main and mutes both sources until PlayMusic sets their volume
 * and starts a clip on the leading source. Each frame, once Battle_start has played 2.2 seconds,
 * the leading source switches and Battle_loop starts looping on the other one. The start clip is
 * not stopped there and keeps playing on its own source.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Music : MonoBehaviour
    {
        public enum MusicType {
            Main_menu,
            Battle_start,
            Battle_loop,
            Boss
        }

        /// <summary>
        /// Clips resolve from the enum name, so Battle_loop loads "Music/music_Battle_loop".
        /// </summary>
        const string MusicNamePrefix = "Music/music_";

        public const float MaxMusicVolume = 0.5f;

        AudioSource[] _audioSource = new AudioSource[2];
        MusicType _currentMusic;
        int _leadingChannel;

        void Awake() {
            Main.MusicObject = gameObject;
            _audioSource[0] = transform.Find("0").GetComponent<AudioSource>();
            _audioSource[1] = transform.Find("1").GetComponent<AudioSource>();
            _audioSource[0].volume = 0f;
            _audioSource[1].volume = 0f;
        }

        void Update() {
            LoopMusic();
        }

        void LoopMusic() {
            // This check passes only once per Battle_start, because PlayMusic then sets
            // _currentMusic to Battle_loop.
            if (_currentMusic == MusicType.Battle_start && _audioSource[_leadingChannel].time >= 2.2f) {
                ChangeLeadingChannel();
                PlayMusic(MusicType.Battle_loop, true);
            }
        }

        void ChangeLeadingChannel() {
            if (_leadingChannel == 0) {
                _leadingChannel = 1;
            } else {
                _leadingChannel = 0;
            }
        }

        public void PlayMusic(MusicType musicType, bool loop) {
            // Both sources get the same volume, for example 0.5·0.8 = 0.4 when Save.MusicVolume is
            // 0.8.
            _audioSource[0].volume = MaxMusicVolume * Save.MusicVolume;
            _audioSource[1].volume = MaxMusicVolume * Save.MusicVolume;

            _currentMusic = musicType;
            _audioSource[_leadingChannel].clip = Resources.Load(MusicNamePrefix + _currentMusic) as AudioClip;
            _audioSource[_leadingChannel].loop = loop;
            _audioSource[_leadingChannel].Play();
        }
    }
}
