/*
 * Tracks the distinct attack types the player lands, shows them as combo icons and completes a
 * sequence once four different types are collected. GameState's OnComboHit feeds HandleAttack.
 * OnComboEnd, or the end of the cooldown, calls HandleComboEnd to clear an unfinished sequence.
 * EndSequence compares the finished set with the previous one and awards score only for a new set,
 * then starts a two-second cooldown during which attacks are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComboManager : MonoBehaviour
{
    /// <summary>
    /// Cooldown in seconds after each completed sequence, counted down in Update.
    /// </summary>
    private const float COMBO_COOLDOWN_TIME = 2;

    private static readonly Dictionary<ComboType, string> ANNOUNCEMENTS = new Dictionary<ComboType, string>()
    {
        { ComboType.ChainCombo, "Air Chains!" },
        { ComboType.Sword, "Slice'em!" },
        { ComboType.BlastEm, "Blast'em!" },
        { ComboType.DoubleSlice, "Double Slice!" },
        { ComboType.Rageing, "Rageing!" },
        { ComboType.Punches, "Punchfest!" },
    };

    private static readonly Dictionary<ComboType, int> POINTS = new Dictionary<ComboType, int>()
    {
        { ComboType.ChainCombo, 100 },
        { ComboType.Sword, 50 },
        { ComboType.BlastEm, 50 },
        { ComboType.DoubleSlice, 150 },
        { ComboType.Rageing, 150 },
        { ComboType.Punches, 100 }
    };

    public Player Player;
    public GameStateManager GameState;
    public UIManager UIManager;

    Dictionary<ComboType, Combo> combos = new Dictionary<ComboType, Combo>();
    Queue<ComboType> announcerQueue = new Queue<ComboType>();

    /// <summary>
    /// The previous completed set, kept for the repetition check.
    /// </summary>
    List<AttackType> lastSequence = new List<AttackType>();
    List<AttackType> attackSequence = new List<AttackType>();
    /// <summary>
    /// EndSequence does not reset this, so the first attack of the next sequence cannot repeat the
    /// last attack of the previous one.
    /// </summary>
    AttackType lastAttack = AttackType.Any;
    bool playerWasGrounded;
    /// <summary>
    /// Set by EndSequence so the finished icons stay visible until the next new attack is added.
    /// </summary>
    bool resetNextAttack = false;
    private float comboCooldownTimer;

    void Start()
    {
        combos = new Dictionary<ComboType, Combo>()
        {
            { ComboType.ChainCombo,
                new Combo() {
                    Type = ComboType.ChainCombo,
                    InAir = true,
                    AttackSequence = new List<AttackType>() {
                        AttackType.Pistol,
                        AttackType.Chain,
                    }
                }
            },

            { ComboType.Sword,
                new Combo() {
                    Type = ComboType.Sword,
                    InAir = true,
                    AttackSequence = new List<AttackType>() {
                        AttackType.Sword,
                        AttackType.Sword,
                        AttackType.Sword,
                        AttackType.Sword,
                        AttackType.Sword,
                        AttackType.Sword,
                    }
                }
            },

            { ComboType.BlastEm,
                new Combo() {
                    Type = ComboType.BlastEm,
                    InAir = true,
                    AttackSequence = new List<AttackType>() {
                        AttackType.Shotgun
                    }
                }
            },

            { ComboType.DoubleSlice,
                new Combo() {
                    Type = ComboType.DoubleSlice,
                    InAir = true,
                    AttackSequence = new List<AttackType>() {
                        AttackType.Boomerang,
                        AttackType.Any,
                        AttackType.Boomerang
                    }
                }
            },

            { ComboType.Rageing,
                new Combo() {
                    Type = ComboType.Rageing,
                    InAir = true,
                    AttackSequence = new List<AttackType>() {
                        AttackType.RageWheel,
                        AttackType.Any
                    }
                }
            },

            { ComboType.Punches,
                new Combo() {
                    Type = ComboType.Punches,
                    InAir = false,
                    AttackSequence = new List<AttackType>() {
                        AttackType.Punch,
                        AttackType.Punch,
                        AttackType.Punch,
                        AttackType.Punch,
                        AttackType.Punch,
                        AttackType.Punch,
                        AttackType.Punch
                    }
                }
            },
        };

        // The handlers are added here and never removed in this class.
        GameState.OnComboHit += HandleAttack;
        GameState.OnComboStart += HandleComboStart;
        GameState.OnComboEnd += HandleComboEnd;
    }

    void HandleAttack(AttackType _type)
    {
        if (comboCooldownTimer > 0) return;

        // Only new types are added, and repeats still fall through to the count check. Example:
        // Sword, Sword, Pistol adds two icons.
        if (!attackSequence.Contains(_type) && _type != lastAttack)
        {
            if (resetNextAttack)
            {
                resetNextAttack = false;
                UIManager.ResetComboIcons();
            }
            lastAttack = _type;
            UIManager.SetComboIcon(attackSequence.Count, _type);
            attackSequence.Add(_type);
        }

        // Reached once four distinct types have been collected.
        if(attackSequence.Count == 4)
        {
            EndSequence();
        }
    }

    void EndSequence()
    {
        if (!IsSameSequence())
        {
            UIManager.SetComboOverlay(0);
            GameState.GiveScore(45);
            AudioManager.PlaySound("combo", Player.transform.position);
        }
        else
        {
            UIManager.SetComboOverlay(1);
            AudioManager.PlaySound("repetetive", Player.transform.position, 2);
        }
        resetNextAttack = true;
        // Copied because attackSequence is cleared on the next line.
        lastSequence = new List<AttackType>(attackSequence.ToArray());
        attackSequence.Clear();
        comboCooldownTimer = COMBO_COOLDOWN_TIME;
    }

    bool IsSameSequence()
    {
        if(attackSequence.Count != lastSequence.Count)
        {
            return false;
        }

        // Order is ignored, so [Sword, Pistol, Chain, Punch] and [Punch, Chain, Sword, Pistol]
        // count as the same. Entries are distinct, so equal counts plus containment means the two
        // sets are equal.
        for(int i = 0; i < attackSequence.Count; i++)
        {
            if (!lastSequence.Contains(attackSequence[i]))
            {
                return false;
            }
        }

        return true;
    }

    void HandleComboStart()
    {

    }

    void HandleComboEnd()
    {
        // Skipped during the cooldown, so a combo that ends then leaves the completed icons in
        // place.
        if(comboCooldownTimer == 0)
        {
            attackSequence.Clear();
            UIManager.ResetComboIcons();
            lastAttack = AttackType.Any;
        }
    }

    void Update()
    {
        if(comboCooldownTimer > 0)
        {
            comboCooldownTimer -= Time.deltaTime;

            if(comboCooldownTimer <= 0)
            {
                // Clamped to exactly 0 so the equality test in HandleComboEnd passes.
                comboCooldownTimer = 0;
                HandleComboEnd();
            }
        }
    }
}
