/*
 * Stateless curves that map elapsed time _percent over _period onto _min.._max; Linear, the Ease
 * functions and BounceIn return _max once the period is over.
 */
using UnityEngine;
using System;

public static class TweeningUtils
{
    // f(t, B, b, d) t is the current time, B is the final value, b is the starting value, and d is the duration.

    public static float Oscillate(float _percent, float _max, float _min, float _period)
    {
        float length = _max - _min;

        // The sine is shifted to 0..2 and scaled by half the range, so each cycle of _period
        // swings between _min and _max, starting midway.
        float value = (float)Math.Sin(_percent * Mathf.PI * 2 / _period) + 1;
        value *= length / 2;
        value += _min;

        return value;
    }

    public static float Bump(float _percent, float _max, float _min, float _period, float _slowDownWidth)
    {
        float slice = _percent / _period;
        float slowDownSlice = _slowDownWidth / _period;

        // Rises over the first _slowDownWidth, holds _max, then mirrors the rise over the last
        // one; with period 1 and width 0.2, an input of 0.5 returns _max.
        if (slice < slowDownSlice)    //EASE IN
            return EaseSlow(slice / slowDownSlice, _max, _min, 1);
        if (slice < 1 - slowDownSlice)     //MAINTAIN PEAK
            return _max;
        return EaseSlow(1 - (slice - (1 - slowDownSlice)) / slowDownSlice, _max, _min, 1);

    }

    public static float Linear(float _percent, float _max, float _min, float _period)
    {
        if (_percent / _period < 1)
            return (_max - _min) * _percent / _period + _min;
        return _max;
    }

    public static float EaseQubic(float _percent, float _max, float _min, float _period)
    {
        float time = _percent / _period;
        if(time < 0)
            return _min;
        if (time < 1)
            return _min + (_max - _min) * (float)Math.Pow(time, 3);
        return _max;
    }

    public static float EaseSlow(float _percent, float _max, float _min, float _period)
    {
        // Log(1.7t + 1) is about 0.99 at t = 1, so the curve ends just under _max.
        if (_percent / _period < 1)
            return _min + (_max - _min) * (float)Math.Log(1.7f * _percent / _period + 1);
        return _max;
    }

    public static float EaseFast(float _percent, float _max, float _min, float _period)
    {
        if (_percent / _period < 1)
            return _min + (_max - _min) * (1f - (float)Math.Exp(-5f * _percent / _period));
        return _max;
    }

    public static float BounceIn(float _percent, float _max, float _min, float _period)
    {
        // _max is reused as the range and _min is added back, so the final return is the original
        // _max; each parabolic arc meets the full range at its boundaries, dipping to 0.75, 0.9375
        // and 0.984375.
        _max -= _min;
        if ((_percent /= _period) < (1 / 2.75))
        {
            return _max * (7.5625f * _percent * _percent) + _min;
        }
        else if (_percent < (2f / 2.75f))
        {
            return _max * (7.5625f * (_percent -= (1.5f / 2.75f)) * _percent + .75f) + _min;
        }
        else if (_percent < (2.5 / 2.75))
        {
            return _max * (7.5625f * (_percent -= (2.25f / 2.75f)) * _percent + .9375f) + _min;
        }
        else if (_percent < 1)
        {
            return _max * (7.5625f * (_percent -= (2.625f / 2.75f)) * _percent + .984375f) + _min;
        }
        return _max + _min;
    }
}
