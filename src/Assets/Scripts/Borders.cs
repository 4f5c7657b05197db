/*
 * Trigger zone whose public flags choose what it does to objects that touch it: remove layer-8
 * spells, remove expired layer-9 monsters, make layer-12 monsters mortal, and push layer 9 and 12
 * objects sideways while they overlap.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
	public class Borders : MonoBehaviour
	{
		private const float CollideMonstersSpeed = 1.25f;

		[FormerlySerializedAs("Remove_projectile_spells_from_game")]
		public bool RemoveProjectileSpellsFromGame;
		[FormerlySerializedAs("Remove_all_spells_from_game")]
		public bool RemoveAllSpellsFromGame;
		[FormerlySerializedAs("Remove_monsters_from_game")]
		public bool RemoveMonstersFromGame;
		[FormerlySerializedAs("Collide_monsters")]
		public bool CollideMonsters;
		[FormerlySerializedAs("Dispell")]
		public bool Dispell;

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (other.gameObject.layer == 8)
			{
				// RemoveAllSpellsFromGame removes any spell, whether or not it is a projectile.
				// CheckForMiss runs before removal, and only while Main.ObjectiveSpellMissed is
				// false.
				if ((RemoveProjectileSpellsFromGame && other.gameObject.GetComponent<Spell>().Projectile) || RemoveAllSpellsFromGame)
				{
					if (!Main.ObjectiveSpellMissed)
					{
						other.gameObject.GetComponent<Spell>().CheckForMiss();
					}
					other.gameObject.GetComponent<Spell>().RemoveFromGame();
				}
			}

			if (RemoveMonstersFromGame && other.gameObject.layer == 9)
			{
				var monster = other.gameObject.GetComponent<Monster>();
				// Monsters with a positive Lifetime pass through without being removed.
				if (monster.Lifetime <= 0)
				{
					monster.RemoveFromGame();
				}
			}

			if (Dispell && other.gameObject.layer == 12)
			{
				other.gameObject.GetComponent<Monster>().MakeMortal();
			}
		}

		private void OnTriggerStay2D(Collider2D other)
		{
			if (CollideMonsters)
			{
				if (other.gameObject.layer == 9 || other.gameObject.layer == 12)
				{
					// Pushes along x only, at 1.25 units per second, away from the border's x.
					// Mathf.Sign returns 1 for 0, so an object at exactly the same x is pushed
					// right.
					other.transform.position += new Vector3(Mathf.Sign(other.transform.position.x - transform.position.x) * CollideMonstersSpeed * Time.deltaTime, 0, 0);
				}
			}
		}
	}
}
