/*
 * Drops a collectible item that falls down the screen, spins, and trails randomly aimed effects.
 * It is collected automatically once it has passed below the bottom edge of the screen. DropItem
 * creates the item and registers it in Main.Items, and RemoveFromGame takes it out again after
 * collection. A Spellbook flashes the borders and resets ultimate spell cooldowns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class Item : MonoBehaviour
    {
        public enum ItemType
        {
            None,
            Spellbook
        }

        /// <summary>
        /// Distance in world units below the bottom screen edge that the item must pass before it
        /// is collected.
        /// </summary>
        private const float ApplyItemIntervalFromScreen = 0.5f;
        public Vector2 Speed = new Vector2(0, 0);
        public ItemType TypeOfItem;
        public float RotationSpeed;

        public Effect.TypeOfEffect[] FlyEffects;
        public float FlyEffectsMaxSpeed;
        public float FlyEffectsMinSpeed;
        public float SpawnEffectTime;
        private Transform _transform;
        private tk2dSprite _sprite;
        private float _spawnFlyEffect;

        public AudioClip[] DropSound;
        public AudioClip[] CollectSound;

        void Start()
        {
            _transform = transform;
            // Needs a child named Sprite carrying a tk2dSprite, which ChangeColor uses right away.
            _sprite = _transform.Find("Sprite").transform.GetComponent<tk2dSprite>();
            ChangeColor();
            PlaySound(DropSound);
            gameObject.GetComponent<AudioSource>().enabled = true;
            gameObject.GetComponent<AudioSource>().volume = Save.SoundVolume;
        }

        public static void DropItem(ItemType typeOfItem, Vector2 dropPosition)
        {
            // The prefab path comes from the enum name, e.g. ItemType.Spellbook loads
            // Items/Spellbook.
            var item = Instantiate(Resources.Load("Items/" + typeOfItem)) as GameObject;
            item.transform.position = new Vector3(dropPosition.x, dropPosition.y, -122);
            Main.Items.Add(item);
        }

        void Update()
        {
            if (FlyEffects.Length > 0)
            {
                _spawnFlyEffect -= Time.deltaTime;

                if (_spawnFlyEffect <= 0)
                {
                    // Adding the interval instead of resetting the timer keeps the cadence steady
                    // when a frame overshoots, e.g. an interval of 0.2 with the timer at -0.05
                    // gives 0.15.
                    _spawnFlyEffect += SpawnEffectTime;
                    var speedAbs = Random.Range(FlyEffectsMinSpeed, FlyEffectsMaxSpeed);
                    // A random angle in radians and a random magnitude give a velocity of that
                    // length, e.g. speed 2 at angle π/2 gives roughly (0, 2).
                    var randomAngle = Random.Range(0, 2 * Mathf.PI);
                    var speedEf = new Vector2(speedAbs * Mathf.Cos(randomAngle), speedAbs * Mathf.Sin(randomAngle));
                    const float timeSize = 1f;
                    Effect.AddEffect(_transform.position, Vector3.one, Effect.ChooseRandomEffect(FlyEffects), false, speedEf, -110, -90, timeSize);
                }
            }
        }

        void FixedUpdate()
        {
            // Vertical motion is always downward whatever the sign of Speed.y, and it is scaled by
            // the screen's height-to-width ratio. Multiplying by Time.timeScale freezes movement
            // and rotation when the time scale is zero.
            _transform.position += new Vector3(Speed.x * Time.timeScale * Time.fixedDeltaTime, -Mathf.Abs(Speed.y) * Time.timeScale * Time.fixedDeltaTime * GameScreen.Height() / GameScreen.Width(), 0);
            if (RotationSpeed != 0)
            {
                _transform.Rotate(new Vector3(0, 0, 1), RotationSpeed * Time.timeScale * Time.fixedDeltaTime);
            }

            // ScreenToWorldPoint of the origin is the bottom-left screen corner in world space, so
            // this fires once the item is more than ApplyItemIntervalFromScreen below the screen.
            if (_transform.position.y < Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f)).y - ApplyItemIntervalFromScreen)
            {
                CollectItem();
            }
        }

        private void CollectItem()
        {
            PlaySound(CollectSound);
            // Only Spellbook has an effect; None just plays the sound and is removed.
            switch (TypeOfItem)
            {
                case ItemType.Spellbook:
                    Main.ShowDamageBorders(Main.ColorCollectSpellbookBorders);
                    UltimateSpells.ResetCooldowns(true);
                    break;
            }
            RemoveFromGame();
        }

        public void ChangeColor()
        {
            _sprite.color = Castle.CurrentLightColor();
        }

        public void RemoveFromGame()
        {
            Main.Items.Remove(gameObject);
            Main.AddToTrash(gameObject);
        }

        private void PlaySound(AudioClip[] clip)
        {
            if (clip.Length > 0)
            {
                // The integer overload of Random.Range excludes its upper bound, so n is always a
                // valid index; an empty array plays nothing.
                var n = Random.Range(0, clip.Length);
                Sound.PlaySound(clip[n]);
            }
        }
    }
}
