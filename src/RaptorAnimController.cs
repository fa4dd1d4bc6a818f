/*
 * Relays animation callbacks as OnAttack and OnAttackFinished C# events, null-checked so no
 * subscriber is needed. TriggerAttack sets the animator's attack trigger.
 */
using System;
public class RaptorAnimController : EnemyAnimController {

    public event Action Attack;
    public event Action AttackFinished;

    // Callbacks
    public void OnAttack() {
        if (Attack != null) {
            Attack();
        }
    }
    public void OnAttackFinished() {
        if (AttackFinished != null) {
            AttackFinished();
        }
    }

    // Triggers
    public void TriggerAttack() {
        anim.SetTrigger("attack");
    }

}
