/*
 * Connects the Animator and gameplay code in both directions. Each On* method raises its matching
 * C# event, such as MachineGunFiredEvent that Player handles, and does nothing when no handler is
 * subscribed. The Trigger* and Set* methods write Animator parameters by name, so the controller
 * must define those names. Update copies speed and grounded state from EntityPhysics every frame,
 * scales playback by the game state's AttackSpeedMultiplier, and clears FacingChanged.
 */
using UnityEngine;


public class PlayerAnimController : MonoBehaviour
{
  public EntityFeet playerFeet;
  public EntityPhysics player;
  public Animator anim;
  private GameStateManager gameState;
  public delegate void AnimEventHandler();
  public delegate void AnimEventHandlerIndexed(int _index);

  /// <summary>
  /// Becomes true when SetFacing actually flips the scale and stays true until this controller's
  /// next Update; Player reads it to restart its run timer.
  /// </summary>
  public bool FacingChanged { get; private set; }

  private void Start()
  {
    // Replaces the Inspector value with the Animator on this object. gameState comes from the
    // Player beside the physics component and must be non-null by Update, which reads
    // AttackSpeedMultiplier from it.
    anim = GetComponent<Animator>();
    gameState = player.GetComponent<Player>().GameStateManager;
  }

  public event AnimEventHandler MissileFiredEvent;
  public void OnMissileFire()
  {
    if (MissileFiredEvent != null)
    {
      MissileFiredEvent();
    }
  }

  public event AnimEventHandler MachineGunFiredEvent;
  public void OnMachineGunFire()
  {
    if (MachineGunFiredEvent != null)
    {
      MachineGunFiredEvent();
    }
  }
  public event AnimEventHandler PistolFiredEvent;
  public void OnPistolFire()
  {
    if (PistolFiredEvent != null)
    {
      PistolFiredEvent();
    }
  }

  public event AnimEventHandler ShotgunFiredEvent;
  public void OnShotgunFire()
  {
    if (ShotgunFiredEvent != null)
    {
      ShotgunFiredEvent();
    }
  }

  public event AnimEventHandler RageWheelTurnEvent;
  public void OnRageWheelTurn()
  {
    if (RageWheelTurnEvent != null)
    {
      RageWheelTurnEvent();
    }
  }

  public event AnimEventHandler ChainThrownEvent;
  public void OnChainThrow()
  {
    if (ChainThrownEvent != null)
    {
      ChainThrownEvent();
    }
  }

  public event AnimEventHandler BoomerangThrownEvent;
  public void OnBoomerangThrow()
  {
    if (BoomerangThrownEvent != null)
    {
      BoomerangThrownEvent();
    }
  }

  public event AnimEventHandlerIndexed PunchEvent;
  public void OnPunch(int _combo)
  {
    if (PunchEvent != null)
    {
      PunchEvent(_combo);
    }
  }

  public event AnimEventHandlerIndexed SwordSlashEvent;
  public void OnSwordSlash(int _combo)
  {
    if (SwordSlashEvent != null)
    {
      SwordSlashEvent(_combo);
    }
  }

  public event AnimEventHandler EnergyBlastEndedEvent;
  public void OnEnergyBlastEnd()
  {
    if (EnergyBlastEndedEvent != null)
    {
      EnergyBlastEndedEvent();
    }
  }

  public event AnimEventHandlerIndexed EnergyBlastedEvent;
  public void OnEnergyBlast(int _dir)
  {
    if (EnergyBlastedEvent != null)
    {
      EnergyBlastedEvent(_dir);
    }
  }


  public event AnimEventHandler PistolFireEndedEvent;
  public void OnPistolFireEnd()
  {
    if (PistolFireEndedEvent != null)
    {
      PistolFireEndedEvent();
    }
  }

  public event AnimEventHandler EndStompEvent;
  public void OnStompEnd()
  {
    if (EndStompEvent != null)
    {
      EndStompEvent();
    }
  }

  /// <summary>
  /// Compares the truncated x scale, and writing it also resets y and z to 1. Player reads this
  /// sign back as FaceDir with the opposite sign, so 1 means facing left.
  /// </summary>
  public void SetFacing(int _dir)
  {
    if ((int)transform.localScale.x != _dir)
    {
      transform.localScale = new Vector3(_dir, 1, 1);
      FacingChanged = true;
    }
  }

  public void TriggerDoubleJump()
  {
    anim.SetTrigger("doubleJumpTrigger");
  }

  public void TriggerJump()
  {
    anim.SetTrigger("jumpTrigger");
  }

  public void TriggerMachineGun()
  {
    anim.SetTrigger("machineGunTrigger");
  }

  public void TriggerPunch(int _index)
  {
    // The trigger name is built from the index, so 2 sets "punchCombo2"; the controller needs a
    // trigger for every index used.
    anim.SetTrigger("punchCombo" + _index);
  }

  public void TriggerSword(int _index)
  {
    anim.SetTrigger("swordCombo" + _index);
  }


  public void TriggerSwordDash()
  {
    anim.SetTrigger("swordDash");
  }

  public void TriggerChainThrow()
  {
    anim.SetTrigger("chainThrowTrigger");
  }

  public void TriggerRageWheel()
  {
    anim.SetTrigger("rageWheelTrigger");
    // The bool stays true after the trigger fires, until SetRageWheel(false) clears it.
    anim.SetBool("rageWheel", true);
  }

  public void SetRageWheel(bool _val)
  {
    anim.SetBool("rageWheel", _val);
  }

  public void TriggerShotgun()
  {
    anim.SetTrigger("shotgunTrigger");
  }
  public void TriggerBoomerang()
  {
    anim.SetTrigger("boomerangTrigger");
  }

  public void TriggerKnockback()
  {
    anim.SetTrigger("knockBack");
  }

  public void TriggerEnergyCharge(float _dir)
  {
    anim.SetTrigger("energyChargeTrigger");
    anim.SetFloat("energyChargeDir", _dir);
  }

  public void TriggerPistol(int _index)
  {
    // Starting shot 1 clears any leftover shotCombo2 trigger so the second shot does not play
    // straight away.
    if (_index == 1)
      anim.ResetTrigger("shotCombo2");
    anim.SetTrigger("shotCombo" + _index);
  }

  public void TriggerMissile()
  {
    anim.SetTrigger("missileFire");
  }

  public void TriggerStomp()
  {
    anim.SetTrigger("stomp");
  }

  public void SetChainDash(bool _val)
  {
    anim.SetFloat("chainDashFloat", _val ? 1 : 0);
  }

  public void SetPullChain(bool _val)
  {
    anim.SetBool("pullChain", _val);
  }

  public void SetGun(GunType _gun)
  {
    // Any GunType not listed leaves the weapon parameter at 0, the same as None.
    float val = 0;
    switch (_gun)
    {
      case GunType.None:
        val = 0;
        break;
      case GunType.MachineGun:
        val = 100;
        break;
      case GunType.MissileLauncher:
        val = -10;
        break;

    }
    anim.SetFloat("weapon", val);
  }

  private void Update()
  {
    anim.SetFloat("speed", Mathf.Abs(player.Velocity.x));
    anim.SetBool("grounded", player.IsGrounded);
    // The same grounded state as the bool above, written as 0 or 1 for float parameters.
    anim.SetFloat("groundedFloat", player.IsGrounded ? 1 : 0);
    // Changing the attack speed multiplier scales every animation, not only the attack clips.
    anim.speed = gameState.AttackSpeedMultiplier;
    FacingChanged = false;
  }
}
