/*
 * Adds nothing to EnemyAnimController; Zombie casts its animController to this type.
 */
using UnityEngine;

public class ZombieAnimController : EnemyAnimController {

}
