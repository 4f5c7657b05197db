/*
 * When a layer 9 collider whose Monster lifetime is zero or less enters the trigger, the wall
 * takes its damage at the root's x and the monster is killed.
 */
using UnityEngine;

namespace Assets.Scripts {
	public class Wall : MonoBehaviour {
		void OnTriggerEnter2D(Collider2D other) {
			if(other.gameObject.layer == 9) { // Если монстр врезался в стену.
				Monster monster = other.GetComponent<Monster>();
				if(monster.Lifetime <= 0f) {
					Player.DamageWall(monster.AttackDamage, other.transform.root.position.x);
					other.GetComponent<Monster>().Kill();
				}
			}
		}
	}
}
