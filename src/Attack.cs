/*
 * Base class for player attacks. The constructor caches the player's animation, physics and camera
 * controllers for subclasses. Activate asks the game state manager whether this attack's Type may
 * be used, and only then hands off to the subclass's OnActivate. Interrupt uses the
 * CanBeInterrupted and CanInterruptSelf flags to decide whether another attack may cut this one
 * off, then calls the matching hook. Subclasses set Type and the flags in their constructors and
 * call AttackConnect to report combo value for a hit.
 */
using UnityEngine;

public class Attack {

    protected Player player;
    protected PlayerAnimController animController;
    protected EntityPhysics physics;
    protected CameraController camController;

    protected Attack(Player _player) {
        this.player = _player;
        this.animController = this.player.animController;
        this.physics = this.player.physics;
        this.camController = this.player.camController;
        ComboLevel = 1;
    }

    protected Vector3 position {
        get { return player.transform.position; }
    }

    public bool CanBeInterrupted {
        get;
        protected set;
    }

    public bool CanInterruptSelf {
        get;
        protected set;
    }

    public int ComboLevel {
        get;
        protected set;
    }

    public AttackType Type {
        get;
        protected set;
    }

    protected void AttackConnect(float _comboValue) {
        // Reports a landed hit with this attack's Type, so the combo tally knows which attack
        // scored.
        player.GameStateManager.ComboHit(_comboValue, Type);
    }

    public virtual void Update() {

    }

    public virtual bool IsActive() {
        return false;
    }

    public virtual bool OnActivate(object _data) { return false; }
    protected virtual void OnInterrupt(object _data = null) { }
    protected virtual void OnInterruptSelf(object _data = null) { }

    public bool Activate(object _data) {
        if (player.GameStateManager.TryUseAttack(Type)) {
            return OnActivate(_data);
        } else {
            // A refused attack plays a horn at the player's position, and Activate returns false.
            AudioManager.PlaySound("horn", position);
        }
        return false;
    }

    public bool Interrupt(AttackType _nextAttack, object _data = null) {
        // An inactive attack always gives way, and neither interrupt hook runs.
        if (!IsActive()) {
            return true;
        }
        // A second use of the same Type needs CanInterruptSelf as well as CanBeInterrupted.
        if (!CanBeInterrupted || (_nextAttack == Type && !CanInterruptSelf)) {
            return false;
        }
        if (_nextAttack == Type) {
            OnInterruptSelf(_data);
        } else {
            OnInterrupt(_data);
        }
        return true;
    }
}
