/*
 * Collects objects on layer 9 that overlap this trigger into the ExplodeMonsters list of the Spell
 * on the root transform, and fades the AudioSource on this object toward a volume set by how many
 * entries that list holds. OnTriggerStay2D and OnTriggerExit2D keep the list current. Each frame
 * with PlaySound set, Update turns the list count into a target volume. It then moves the current
 * volume toward that target and writes the result, scaled by the global Save.SoundVolume.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
    public class ExplodeRadius : MonoBehaviour
    {
        // VARIABLES

        [FormerlySerializedAs("Play_sound")] public bool PlaySound;

        // sound depends of how much monsters can be under explosion: less monsters - less sound
        [FormerlySerializedAs("Sound_volume_per_monster")] public float SoundVolumePerMonster;

        // for smooth sounds changing
        [FormerlySerializedAs("Sound_volume_grow_speed")] public float SoundVolumeGrowSpeed;

        /// <summary>
        /// Target set from the list count in ChangeTargetSoundVolume and capped at 1.0.
        /// </summary>
        private float _targetSoundVolume;
        /// <summary>
        /// Volume that is being moved toward the target. It starts at 0, so sound fades in from
        /// silence.
        /// </summary>
        private float _currentSoundVolume;

        // MAIN METHODS

        private void OnTriggerStay2D(Collider2D other)
        {
            // Stay fires on every physics step while the colliders overlap, so the Contains check
            // is what stops the same object being added once per step.
            if (other.gameObject.layer == 9 &&
                base.transform.root.GetComponent<Spell>() != null &&
                !base.transform.root.GetComponent<Spell>().ExplodeMonsters.Contains(other.gameObject))
            {
                base.transform.root.GetComponent<Spell>().ExplodeMonsters.Add(other.gameObject);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            // Each link from this transform to the root Spell's list is checked before Remove is
            // called on it.
            if (other.gameObject.layer == 9 &&
                base.transform != null &&
                base.transform.root != null &&
                base.transform.root.GetComponent<Spell>() != null &&
                base.transform.root.GetComponent<Spell>().ExplodeMonsters != null)
            {
                base.transform.root.GetComponent<Spell>().ExplodeMonsters.Remove(other.gameObject);
            }
        }

        private void ChangeTargetSoundVolume(int monsterCount)
        {
            // Worked example: with SoundVolumePerMonster 0.25, three entries give 0.75, and five
            // give 1.25, which the cap below cuts to 1.0.
            _targetSoundVolume = monsterCount * SoundVolumePerMonster;
            if (_targetSoundVolume > 1.0f)
            {
                _targetSoundVolume = 1.0f;
            }
        }

        private void Update()
        {
            if (PlaySound)
            {
                ChangeTargetSoundVolume(base.transform.root.GetComponent<Spell>().ExplodeMonsters.Count);
            }

            if (PlaySound)
            {
                bool somethingChanged = false;
                // Outside a 0.01 gap, the volume moves toward the target by SoundVolumeGrowSpeed
                // per second. Example: speed 2 at a 0.02 s frame changes it by 0.04.
                if (Mathf.Abs(_targetSoundVolume - _currentSoundVolume) >= 0.01f)
                {
                    _currentSoundVolume += Mathf.Sign(_targetSoundVolume - _currentSoundVolume) * SoundVolumeGrowSpeed * Time.deltaTime;
                    somethingChanged = true;
                }
                else if (_currentSoundVolume != _targetSoundVolume)
                {
                    // Inside the 0.01 gap, the value snaps to the target so the fade ends exactly
                    // on it.
                    _currentSoundVolume = _targetSoundVolume;
                    somethingChanged = true;
                }
                
                // The AudioSource is only written on frames where the volume moved.
                if (somethingChanged)
                {
                    base.gameObject.GetComponent<AudioSource>().volume = _currentSoundVolume * Save.SoundVolume;
                }
            }
        }
    }
}
