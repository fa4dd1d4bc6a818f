/*
 * Drives the player character each frame from keyboard input. Update counts down the damage,
 * double-tap, mark and combo timers, sets the speed cap, moves and jumps through EntityPhysics,
 * updates every Attack, and then maps key combinations to ActivateAttack. Start builds the attacks
 * once and stores them by AttackType. Only one attack is tracked as current, and a new one
 * replaces it only if the current one allows the interrupt and the new one activates. Paired
 * Block/Free calls on two counting stacks lock movement and turning. Machine gun shots come from
 * the animator's MachineGunFiredEvent, and the hit helpers apply a callback to enemies found in
 * collider arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
  #region Constants

  /// <summary>
  /// A second press of the same arrow key within this many seconds counts as a double tap.
  /// </summary>
  private const float DOUBLE_TAP_TIME = 0.3f;
  /// <summary>
  /// Machine gun shots cycle a counter through 0..14, which feeds each bullet's vertical offset.
  /// </summary>
  private const int BULLET_WRAP = 15;
  /// <summary>
  /// After a hit, further damage is ignored for this many seconds; CanMove is also false for the
  /// first DAMAGED_KNOCKBACK_TIME of that window.
  /// </summary>
  private const float DAMAGED_TIME = 2.0f;
  private const float DAMAGED_KNOCKBACK_TIME = 0.2f;
  #endregion

  #region Fields

  /// <summary>
  /// Seconds of unbroken running it takes the speed cap to grow by one full MaxHorizontalSpeed; see
  /// the ramp in Update.
  /// </summary>
  public float AccelerationTime = 1.0f;
  public float MovementAcceleration = 200;
  public float JumpStrength = 200;
  public float ScreenTurnAmount = 0.2f;
  public GameStateManager GameStateManager = null;

  public GameObject MachineGunBulletPrefab;

  public GameObject MissileBullet;
  public GameObject PistolBulletPrefab = null;
  public GameObject ShotgunBlastPrefab = null;
  public GameObject ShotgunContactPrefab = null;
  public GameObject BoomerangPrefab = null;
  public GameObject ChainPrefab = null;
  public GameObject PunchHitPrefab = null;

  public GameObject[] SwordHits;

  public PlayerAnimController animController;
  public CameraController camController;

  /// <summary>
  /// Each Block call pushes and each Free call pops. Moving or turning is allowed only while the
  /// matching stack is empty, so every Block needs exactly one Free.
  /// </summary>
  private Stack<bool> moveStack = new Stack<bool>();
  private Stack<bool> turnStack = new Stack<bool>();
  /// <summary>
  /// Filled once in InitAttacks; indexing a type not added there throws KeyNotFoundException.
  /// </summary>
  private Dictionary<AttackType, Attack> attacks = new Dictionary<AttackType, Attack>();

  #endregion

  [HideInInspector] public Enemy MarkedEnemy { get; private set; }

  #region Properties

  /// <summary>
  /// Seconds of running without stopping, turning or using the machine gun; drives the speed ramp
  /// in Update.
  /// </summary>
  private float timeSinceLastStand = 0.0f;

  /// <summary>
  /// Seconds left before MarkedEnemy is cleared; zero means no countdown is running.
  /// </summary>
  private float enemyMarkTimer = 0.0f;

  private AudioSource machineGunLoop = null;

  /// <summary>
  /// Returns +1 when facing right and -1 when facing left. The right arrow calls SetFacing(-1), so
  /// the sign of the scale is flipped here.
  /// </summary>
  public int FaceDir
  {
    get
    {
      return -(int)animController.transform.localScale.x;
    }
  }

  public EntityPhysics physics;

  private bool usingMachineGun = false;

  private float floatAmount = 0.0f;
  private float floatTime = 0.0f;
  private bool floatIgnoreGrounded = false;


  /// <summary>
  /// Blocked during the first 0.2 s of damage: damagedTimer starts at 2.0, and the check passes
  /// again once it drops below 1.8.
  /// </summary>
  public bool CanMove
  {
    get
    {
      return moveStack.Count == 0 && damagedTimer < DAMAGED_TIME - DAMAGED_KNOCKBACK_TIME;
    }
  }

  public bool CanTurn
  {
    get
    {
      return turnStack.Count == 0;
    }
  }

  private void Start()
  {
    physics = GetComponent<EntityPhysics>();
    animController.MachineGunFiredEvent += FireMachineGun;
    InitAttacks();
  }

  private void InitAttacks()
  {
    attacks[AttackType.Missile] = new MissileAttack(this);
    attacks[AttackType.Punch] = new PunchAttack(this);
    attacks[AttackType.Sword] = new SwordAttack(this);
    attacks[AttackType.Chain] = new ChainAttack(this);
    attacks[AttackType.Boomerang] = new BoomerangAttack(this);
    attacks[AttackType.Shotgun] = new ShotgunAttack(this);
    attacks[AttackType.RageWheel] = new RageWheelAttack(this);
    attacks[AttackType.EnergyBlast] = new EnergyBlastAttack(this);
    attacks[AttackType.Pistol] = new PistolAttack(this);
    attacks[AttackType.SwordDash] = new SwordDashAttack(this);
    attacks[AttackType.Stomp] = new StompAttack(this);
  }

  /// <summary>
  /// The offset is written for a right-facing player and mirrored by FaceDir, so (1, 0.5) becomes
  /// (-1, 0.5) when facing left. The bullet is left unrotated when facing left and turned 180
  /// degrees when facing right.
  /// </summary>
  public void SpawnBullet(Vector2 _offset, GameObject _obj)
  {
    _offset.x *= FaceDir;
    GameObject bullet = Instantiate(_obj, transform.position + (Vector3)_offset, FaceDir < 0 ? Quaternion.identity : Quaternion.Euler(0, 0, 180));
    bullet.GetComponent<Bullet>().Direction = FaceDir;
    bullet.GetComponent<Bullet>().GameState = GameStateManager;
    bullet.GetComponent<Bullet>().Player = this;
  }

  private static readonly List<string> JUMP_SOUNDS = new List<string>
  {
    "punch_woosh_01",
    "punch_woosh_02",
    "punch_woosh_03"
  };

  public void ResetStand()
  {
    timeSinceLastStand = 0.0f;
  }


  /// <summary>
  /// With a _time of zero or less, Update never counts the mark down, so the enemy stays marked
  /// until the next MarkEnemy call.
  /// </summary>
  public void MarkEnemy(Enemy _enemy, float _time)
  {
    MarkedEnemy = _enemy;
    enemyMarkTimer = _time;
  }



  float damagedTimer = 0.0f;
  public void Damage(float _amount, Vector2 _dir)
  {
    if (damagedTimer > 0)
    {
      return;
    }
    // The hit lands when no attack is tracked, when the tracked attack is no longer active, or
    // when it accepts a Damaged interrupt. Interrupt is only called in that last case.
    if (currentAttack == null || !currentAttack.IsActive() || currentAttack.Interrupt(AttackType.Damaged))
    {
      AudioManager.PlaySound("joe_damaged", transform.position, 2.0f);
      animController.TriggerKnockback();
      physics.Knockback(_dir, DAMAGED_KNOCKBACK_TIME);
      // Faces the sign of the knockback direction; a purely vertical knockback keeps the current
      // facing.
      if (_dir.x != 0)
        animController.SetFacing((int)Mathf.Sign(_dir.x));
      GameStateManager.OnDamaged();
      damagedTimer = DAMAGED_TIME;
    }
  }

  private Attack currentAttack = null;

  /// <summary>
  /// Interrupt is asked even when the current attack has finished. currentAttack changes only if
  /// Activate returns true, so a refused activation keeps the old attack tracked.
  /// </summary>
  public void ActivateAttack(AttackType _type, object _data = null)
  {
    if ((currentAttack == null || currentAttack.Interrupt(_type)))
    {
      if (attacks[_type].Activate(_data))
      {
        currentAttack = attacks[_type];
      }
    }
  }


  public bool AttackActive(AttackType _type)
  {
    return attacks[_type].IsActive();
  }

  private bool stopTimeScaleAnim = false;
  /// <summary>
  /// Setting the flag ends any running AnimateTimeScaleInternal loop without its reset to 1, then
  /// this value is applied directly.
  /// </summary>
  public void StopTimeScaleAnim(float _newVal)
  {
    stopTimeScaleAnim = true;
    Time.timeScale = _newVal;
  }
  public void AnimateTimeScale(float _duration, float _val)
  {
    stopTimeScaleAnim = false;
    StartCoroutine(AnimateTimeScaleInternal(_duration, _val));
  }

  public void BlockTurning()
  {
    turnStack.Push(true);
  }

  public void FreeTurning()
  {
    // Popping an empty stack throws InvalidOperationException, so call this only after a matching
    // BlockTurning.
    turnStack.Pop();
  }

  public void BlockMovement()
  {
    moveStack.Push(true);
  }

  public void FreeMovement()
  {
    // Same pairing rule as FreeTurning, against BlockMovement.
    moveStack.Pop();
  }

  /// <summary>
  /// UpdateFloat applies the amount for _time seconds. Unless _ignoreGrounded is set, it is applied
  /// only while not rising and ends on landing.
  /// </summary>
  public void GiveFloat(float _amount, float _time, bool _ignoreGrounded = false)
  {
    floatAmount = _amount;
    floatTime = _time;
    floatIgnoreGrounded = _ignoreGrounded;
  }
  /// <summary>
  /// Holds the time scale at _val for _duration seconds of real time. Time.deltaTime is already
  /// scaled, so dividing by timeScale recovers real time: at _val 0.25 and 60 fps, each frame
  /// removes about 0.0042 / 0.25 ≈ 0.0167. While timeScale is 0 the timer freezes, which also
  /// avoids dividing by zero.
  /// </summary>
  private System.Collections.IEnumerator AnimateTimeScaleInternal(float _duration, float _val)
  {
    float timer = _duration;
    while (timer > 0 && !stopTimeScaleAnim)
    {
      if (Time.timeScale != 0)
      {
        Time.timeScale = _val;
        timer -= Time.deltaTime / Time.timeScale;
      }
      yield return null;
    }
    // Resets to normal speed only when the timer runs out; after StopTimeScaleAnim the value it
    // set is kept.
    if (!stopTimeScaleAnim)
      Time.timeScale = 1;
  }

  #region Shoot functions

  private int machineGunBulletCount = 0;

  /// <summary>
  /// Fires only in machine gun mode. The looping sound starts on the first shot and is reused while
  /// the AudioSource reference is alive.
  /// </summary>
  private void FireMachineGun()
  {
    if (usingMachineGun)
    {
      if (!machineGunLoop)
      {
        machineGunLoop = AudioManager.PlaySound("machine_gun_repeat", Vector2.zero, 0.5f, false, transform, true);
      }

      // Runs 1, 2, ..., 14, 0, 1, ..., so the vertical offset pattern repeats every 15 shots.
      machineGunBulletCount = (machineGunBulletCount + 1) % BULLET_WRAP;

      Vector3 offset = new Vector3(FaceDir * 1.5f, -0.35f + TweeningUtils.Oscillate(machineGunBulletCount, 0.2f, -0.2f, BULLET_WRAP));

      GameObject bullet = Instantiate(MachineGunBulletPrefab, transform.position + offset, FaceDir < 0 ? Quaternion.identity : Quaternion.Euler(0, 0, 180));
      bullet.GetComponent<Bullet>().Direction = FaceDir;
      // Adds the player's horizontal speed so the bullets outpace a running player.
      bullet.GetComponent<Bullet>().Speed.x += Mathf.Abs(physics.Velocity.x);
      bullet.GetComponent<Bullet>().GameState = GameStateManager;
      bullet.GetComponent<Bullet>().Player = this;
    }
  }

  public delegate void EnemyHitFunction(Enemy _enemy);
  /// <summary>
  /// Calls _hitFunc once per collider that has an Enemy, so an enemy with several colliders in the
  /// array is hit several times. With the direction check, only enemies ahead of a point 0.8 units
  /// behind the player count. Facing right at x 0, an enemy at x -0.5 gives 0.3 and is hit; one at
  /// x -1 gives -0.2 and is skipped. Returns true if any enemy passed.
  /// </summary>
  public bool HitEnemies(Collider2D[] _colliders, bool _directionCheck, EnemyHitFunction _hitFunc)
  {
    bool wasEnemy = false;
    foreach (Collider2D collider in _colliders)
    {
      Enemy e = collider.GetComponent<Enemy>();
      if (e)
      {
        if (!_directionCheck || Vector3.Dot(e.transform.position - (transform.position - 0.8f * Vector3.right * FaceDir), Vector3.right * FaceDir) > 0)
        {
          _hitFunc(e);
          wasEnemy = true;
        }
      }
    }
    return wasEnemy;
  }

  /// <summary>
  /// Uses the same filter as HitEnemies, but only the _count enemies nearest the player, by 2D
  /// distance, reach _hitFunc. The result reports whether any enemy passed the filter, even when
  /// _count is zero.
  /// </summary>
  public bool HitEnemiesLimited(Collider2D[] _colliders, bool _directionCheck, EnemyHitFunction _hitFunc, int _count)
  {
    List<Enemy> enemies = new List<Enemy>();
    bool wasEnemy = false;
    foreach (Collider2D collider in _colliders)
    {
      Enemy e = collider.GetComponent<Enemy>();
      if (e)
      {
        if (!_directionCheck || Vector3.Dot(e.transform.position - (transform.position - 0.8f * Vector3.right * FaceDir), Vector3.right * FaceDir) > 0)
        {
          enemies.Add(e);
          wasEnemy = true;
        }
      }
    }

    enemies.Sort((Enemy a, Enemy b) =>
    {
      float aDist = Vector2.Distance(a.transform.position, transform.position);
      float bDist = Vector2.Distance(b.transform.position, transform.position);
      return aDist.CompareTo(bDist);
    });

    for (int i = 0; i < _count && i < enemies.Count; i++)
    {
      _hitFunc(enemies[i]);
    }

    return wasEnemy;
  }

  /// <summary>
  /// The knockback vector is (4 * FaceDir, 20), so it points mostly upward and slightly in the
  /// facing direction.
  /// </summary>
  private void HitFistUp(Enemy _enemy)
  {
    _enemy.Damage(new Vector2(FaceDir * 0.2f, 1) * 20, 80, 0.3f);
    GameStateManager.ComboHit(0.0f, AttackType.Punch);
    AudioManager.PlaySound(PunchAttack.PUNCH_HIT_SOUND.GetRandom(), _enemy.transform.position, 0.4f, false);
    AudioManager.PlaySound(PunchAttack.PUNCH_HIT_SECONDARY, _enemy.transform.position, 0.4f, false);
  }
  #endregion

  float doubleTapTimer = 0.0f;
  KeyCode lastTapKey;
  /// <summary>
  /// Returns true on the second press of the same key inside DOUBLE_TAP_TIME, and closes the window
  /// so a third press starts over. A first press, or a press of a different key, opens a new window
  /// for that key.
  /// </summary>
  bool CheckDoubleTap(KeyCode _key)
  {
    if (!Input.GetKeyDown(_key))
    {
      return false;
    }

    if (doubleTapTimer > 0 && lastTapKey == _key)
    {
      doubleTapTimer = 0;
      return true;
    }

    doubleTapTimer = DOUBLE_TAP_TIME;
    lastTapKey = _key;
    return false;
  }

  /// <summary>
  /// Right is checked only when Left did not complete a double tap; if neither did, _dir stays
  /// zero.
  /// </summary>
  bool CheckDoubleTapAll(out Vector2 _dir)
  {
    _dir = Vector2.zero;
    if (CheckDoubleTap(KeyCode.LeftArrow))
    {
      _dir = -Vector2.right;
    }
    else if (CheckDoubleTap(KeyCode.RightArrow))
    {
      _dir = Vector2.right;
    }
    return _dir != Vector2.zero;
  }

  #region Update Functions
  private void UpdateMovement()
  {
    // Cleared every frame so no input carries over. Holding both arrows cancels to zero but leaves
    // the player facing right, because Right is handled last.
    physics.HorizontalMoveAmount = 0;
    if (CanMove)
    {
      if (Input.GetKey(KeyCode.LeftArrow))
      {
        physics.HorizontalMoveAmount -= MovementAcceleration;
        if (!usingMachineGun && CanTurn)
        {
          animController.SetFacing(1);
          camController.FollowOffset.x = -ScreenTurnAmount;
        }
      }
      if (Input.GetKey(KeyCode.RightArrow))
      {
        physics.HorizontalMoveAmount += MovementAcceleration;
        if (!usingMachineGun && CanTurn)
        {
          animController.SetFacing(-1);
          camController.FollowOffset.x = ScreenTurnAmount;
        }
      }

    }

    // The run timer restarts when neither arrow is held, facing just changed, the machine gun is
    // in use, or speed is under 0.2. These keys are read even when CanMove is false.
    if ((!Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow)) ||
         animController.FacingChanged ||
         usingMachineGun ||
         Mathf.Abs(physics.Velocity.x) < 0.2f)
    {
      timeSinceLastStand = 0;
    }
    else
    {
      timeSinceLastStand += Time.deltaTime;
    }
  }

  private void UpdateJump()
  {
    if (Input.GetKeyDown(KeyCode.S) && CanMove)
    {
      if (Input.GetKey(KeyCode.DownArrow) && !physics.IsGrounded)
      {
        ActivateAttack(AttackType.Stomp);
      }
      else
      {
        bool doubleJump = false;
        // A successful jump also strikes every enemy around the player, with no direction check,
        // within radius 1.4 for a double jump and 1.0 otherwise.
        if (physics.Jump(JumpStrength, !usingMachineGun, out doubleJump))
        {
          if (doubleJump)
          {
            animController.TriggerDoubleJump();
          }
          else
          {
            animController.TriggerJump();
          }
          AudioManager.PlaySound(JUMP_SOUNDS.GetRandom(), transform.position);
          HitEnemies(Physics2D.OverlapCircleAll(transform.position, doubleJump ? 1.4f : 1.0f), false, HitFistUp);
        }
      }

    }
  }


  /// <summary>
  /// Cleared each frame and set only while a float from GiveFloat is still running.
  /// </summary>
  private void UpdateFloat()
  {
    physics.VerticalMoveAmount = 0;
    if (floatTime > 0)
    {
      floatTime -= Time.deltaTime;
      if (floatIgnoreGrounded || physics.Velocity.y <= 0)
      {
        physics.VerticalMoveAmount = floatAmount;
      }
      if (floatTime <= 0 || (!floatIgnoreGrounded && physics.IsGrounded))
      {
        floatTime = 0.0f;
      }
    }

  }

  /// <summary>
  /// Clears these triggers every frame so one the animator did not consume cannot fire later.
  /// </summary>
  void ResetTriggers()
  {
    animController.anim.ResetTrigger("doubleJumpTrigger");
    animController.anim.ResetTrigger("machineGunTrigger");
  }
  #endregion

  /// <summary>
  /// Counts A presses. Each press restarts aComboReset at 1 s, and the count clears when it runs
  /// out, so a second press within 1 s fires the pistol.
  /// </summary>
  int aCombo = 0;
  float aComboReset = 0;

  private void Update()
  {
    if (Time.timeScale == 0)
    {
      return;
    }
    ResetTriggers();

    if (damagedTimer > 0)
    {
      damagedTimer -= Time.deltaTime;
      if (damagedTimer <= 0)
      {
        damagedTimer = 0;
      }
    }

    if (doubleTapTimer > 0)
    {
      doubleTapTimer -= Time.deltaTime;
      if (doubleTapTimer <= 0)
      {
        doubleTapTimer = 0;
      }
    }

    if (enemyMarkTimer > 0)
    {
      enemyMarkTimer -= Time.deltaTime;
      if (enemyMarkTimer <= 0)
      {
        enemyMarkTimer = 0.0f;
        MarkedEnemy = null;
      }
    }

    if (!usingMachineGun)
    {
      // Caps speed at MaxHorizontalSpeed * (0.5 + t / AccelerationTime), limited to twice the
      // maximum. With AccelerationTime 1, the cap is half speed at t 0, full at 0.5, and the limit
      // from 1.5 on.
      physics.CurrentMaxHorizontalSpeed = Mathf.Min(physics.MaxHorizontalSpeed * (0.5f + timeSinceLastStand / AccelerationTime), 2 * physics.MaxHorizontalSpeed);
    }
    else
    {
      physics.CurrentMaxHorizontalSpeed = 0.5f * physics.MaxHorizontalSpeed;
    }

    UpdateMovement();


    if (!AttackActive(AttackType.SwordDash))
    {
      UpdateJump();
    }


    // Every attack is updated each frame, whether active or not.
    foreach (KeyValuePair<AttackType, Attack> a in attacks)
    {
      a.Value.Update();
    }

    // While D is held, F gives the rage wheel, A a chain with false, and a double-tapped arrow a
    // sword dash toward it. Arrow taps only open the double-tap window while D is held.
    if (Input.GetKey(KeyCode.D))
    {
      if (Input.GetKeyDown(KeyCode.F))
      {
        ActivateAttack(AttackType.RageWheel);
      }
      else if (Input.GetKeyDown(KeyCode.A))
      {
        ActivateAttack(AttackType.Chain, false);
      }
      else
      {
        Vector2 dir;
        if (CheckDoubleTapAll(out dir))
        {
          ActivateAttack(AttackType.SwordDash, dir);
        }
      }
    }
    else if (Input.GetKeyDown(KeyCode.F))
    {
      if (Input.GetKey(KeyCode.W))
      {
        ActivateAttack(AttackType.EnergyBlast, -1.0f);
      }
      else
      {
        ActivateAttack(AttackType.Punch);
      }
    }

    // On the frame D goes down it also counts as held, so the block above runs too; this block
    // then starts a chain with true when A is held, or a sword slash otherwise.
    if (Input.GetKeyDown(KeyCode.D))
    {
      if (Input.GetKey(KeyCode.A))
      {
        ActivateAttack(AttackType.Chain, true);
      }
      else
      {
        ActivateAttack(AttackType.Sword);
      }
    }

    if (aComboReset > 0)
    {
      aComboReset -= Time.deltaTime;
      if (aComboReset <= 0)
      {
        aComboReset = 0;
        aCombo = 0;
      }
    }

    // The held key decides the attack, checked in this order: F gives an energy blast with 1, D a
    // boomerang, A a shotgun, and no key a missile.
    if (Input.GetKeyDown(KeyCode.W))
    {
      if (Input.GetKey(KeyCode.F))
      {
        ActivateAttack(AttackType.EnergyBlast, 1.0f);
      }
      else if (Input.GetKey(KeyCode.D))
      {
        ActivateAttack(AttackType.Boomerang);
      }
      else if (Input.GetKey(KeyCode.A))
      {
        ActivateAttack(AttackType.Shotgun);
      }
      else
      {
        ActivateAttack(AttackType.Missile);
      }
    }

    UpdateFloat();




    if (Input.GetKeyUp(KeyCode.A) && usingMachineGun)
    {
      AudioManager.PlaySound("machine_gun_end", Vector2.zero, 0.5f, false, transform);
      if (machineGunLoop) machineGunLoop.Stop();
    }

    if (Input.GetKeyDown(KeyCode.A))
    {
      aCombo++;
      aComboReset = 1.0f;
      if (aCombo <= 1)
      {
        AudioManager.PlaySound("machine_gun_start", Vector2.zero, 0.5f, false, transform);
        animController.TriggerMachineGun();
      }
      else
      {
        ActivateAttack(AttackType.Pistol);
      }
    }
    else if (aCombo <= 1)
    {
      usingMachineGun = Input.GetKey(KeyCode.A);
      animController.SetGun(usingMachineGun ? GunType.MachineGun : GunType.None);
    }
  }
  #endregion
}
