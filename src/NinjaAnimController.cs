/*
 * Adds the ninja attack trigger and turns animation event calls to OnAttack and OnAttackFinished
 * into C# events that Ninja subscribes to.
 */
using UnityEngine;

public class NinjaAnimController : EnemyAnimController {
	
	public event System.Action Attack;
	public event System.Action AttackFinished;
	
	public void OnAttack () {
		if (Attack != null) {
			Attack();
		}
	}
	
	public void OnAttackFinished () {
		if (AttackFinished != null) {
			AttackFinished();
		}
	}
	
	public void TriggerAttack () {
		anim.SetTrigger("attack");
	}
	
	
}
