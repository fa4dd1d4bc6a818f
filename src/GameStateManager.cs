/*
 * Tracks one round's combo meter, special meter, countdown and score, and turns the combo level
 * into shared multipliers. Other components report hits, damage and points, and spend special
 * charge, through the public methods. Each frame Update drains an idle combo, recharges the
 * special meter, counts down, refreshes the multipliers and pushes all of it to UIManager. When
 * time reaches zero the score goes into PersistentData and the GameOver scene loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameStateManager : MonoBehaviour
{
    public float DamageMultiplier { get; private set; }
    public float AttackSpeedMultiplier { get; private set; }
    public float ScoreMultiplier { get; private set; }
    public float ComboDepletionRate = .05f;
    public float SpecialChargeRate = .05f;
    public float RoundTime = 120f;
    public float ComboResetTime = 1.7f;

    /// <summary>
    /// Special-meter cost of each attack as a fraction of the 0-1 meter; attacks not listed here
    /// cost nothing.
    /// </summary>
    private static readonly Dictionary<AttackType, float> ATTACK_COSTS = new Dictionary<AttackType, float>
    {
        { AttackType.Boomerang, .2f },
        { AttackType.Shotgun, .15f },
        { AttackType.EnergyBlast, .15f },
        { AttackType.Chain, .15f },
        { AttackType.RageWheel, .30f },
    };

    public UIManager UIManager;
    private float comboValue;
    private float specialValue;
    private float timeLeft;
    private float lastComboHitTimer;

    private int score;

    private bool isPaused;
    private float pauseTimeScale;
    private bool inCombo;

    public event Action<AttackType> OnComboHit;
    public event Action OnComboStart;
    public event Action OnComboEnd;

    void Start()
    {
        AttackSpeedMultiplier = 1;
        DamageMultiplier = 1;
        timeLeft = RoundTime;
    }

	void Awake ()
	{
		AudioManager.PlayMusic("Summon the Rawk", .2f);
	}

    public void ComboHit(float _level, AttackType _type)
    {
        if (!inCombo)
        {
            inCombo = true;
            if (OnComboStart != null)
                OnComboStart();
        }

        if (OnComboHit != null)
            OnComboHit(_type);

        // Each level adds a tenth of the meter, so a level 3 hit raises 0.4 to 0.7.
        comboValue += _level * .1f;
        comboValue = Mathf.Clamp01(comboValue);
        UIManager.SetComboProgress(comboValue);
        lastComboHitTimer = 0;
    }

    public bool TryUseAttack(AttackType _type)
    {
        if(!ATTACK_COSTS.ContainsKey(_type))
            return true;

        // The meter must exceed the cost: with exactly 0.30 charged, RageWheel is refused and
        // nothing is spent.
        if (specialValue > ATTACK_COSTS[_type])
        {
            specialValue -= ATTACK_COSTS[_type];
            return true;
        }
        return false;
    }

    public void GiveScore(int _score)
    {
        score += (int)(_score * ScoreMultiplier);
    }

    public void OnDamaged()
    {
        // Damage takes off 5 seconds only while more than 20 remain, so a hit at 21 leaves 16 and
        // later hits do nothing.
        if (timeLeft > 20f)
        {
            timeLeft -= 5;
            UIManager.OnDamaged();
        }
    }

    public void ResetSpecial()
    {
        specialValue = 0;
    }

    void EndLevel()
    {
        PersistentData.ScoredPoints = score;
        Application.LoadLevel("GameOver");   
    }

    void UpdateMultipliers()
    {
        // All three multipliers step together at 0.6, 0.7 and 0.9; a combo of 0.75 gives 1.2 to
        // each.
        if (comboValue < .6f)
            ScoreMultiplier = DamageMultiplier = AttackSpeedMultiplier = 1f;
        else if (comboValue < .7f)
            ScoreMultiplier = DamageMultiplier = AttackSpeedMultiplier = 1.10f;
        else if (comboValue < .9f)
            ScoreMultiplier = DamageMultiplier = AttackSpeedMultiplier = 1.20f;
        else if (comboValue <= 1f)
            ScoreMultiplier = DamageMultiplier = AttackSpeedMultiplier = 1.30f;
    }

    void Update()
    {
        lastComboHitTimer += Time.deltaTime;
        if (lastComboHitTimer > ComboResetTime)
        {
            if (inCombo && OnComboEnd != null)
                OnComboEnd();
            inCombo = false;
            // Drain scales with (combo+1) cubed, so it is eight times faster when full than when
            // empty: at full combo, 0.05 × 0.02 s × 8 = 0.008 per frame.
            comboValue -= ComboDepletionRate * Time.deltaTime * Mathf.Pow(comboValue + 1, 3);
            comboValue = Mathf.Clamp01(comboValue);
            UIManager.SetComboProgress(comboValue);
        }

        specialValue += SpecialChargeRate * Time.deltaTime;
        specialValue = Mathf.Clamp01(specialValue);
        UIManager.SetSpecialProgress(specialValue);

        timeLeft -= Time.deltaTime;
        UIManager.SetTime(timeLeft - 1, RoundTime);

        UpdateMultipliers();

        if (timeLeft <= 0f)
        {
            EndLevel();   
        }
        
        if(isPaused && Input.GetKeyDown(KeyCode.Escape))
        {
	        // Time.timeScale outlives scene loads, so it is reset before leaving a paused game.
	        Time.timeScale = 1;
            Application.LoadLevel("MainMenu");
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            isPaused = !isPaused;
            if (isPaused)
            {
                // With scale 0, Time.deltaTime is 0, so timers and meters freeze while Update
                // keeps reading keys.
                pauseTimeScale = Time.timeScale;
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = pauseTimeScale;
            }


            UIManager.SetPaused(isPaused);
        }
    }
}
