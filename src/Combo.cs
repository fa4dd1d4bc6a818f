/*
 * Holds one combo pattern and the attacks entered toward it. Eval dequeues entries and matches the
 * pattern as a subsequence, skipping entries that do not fit, so it consumes the queue and returns
 * false if the queue runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Combo
{
    public ComboType Type { get; set; }
    public bool InAir { get; set; }
    public List<AttackType> AttackSequence { get; set; }
    Queue<AttackType> enteredSequence = new Queue<AttackType>();

    public void Enter(AttackType _attack)
    {
        enteredSequence.Enqueue(_attack);
    }

    public void Reset()
    {
        enteredSequence.Clear();
    }

    public bool Eval()
    {
        AttackType prevAttack = AttackType.Any;
        for(int i = 0; i < AttackSequence.Count; i++)
        {
            if (enteredSequence.Count == 0)
            {
                return false;
            }

            AttackType type = enteredSequence.Dequeue();
            // Any matches any attack at index 0, and elsewhere any attack other than the previous
            // pattern element.
            if (type != AttackSequence[i] &&
                !(AttackSequence[i] == AttackType.Any &&
                (i == 0 || type != prevAttack)))
            {
                i--;
                continue;
            }

            prevAttack = AttackSequence[i];
        }

        return true;
    }
}
