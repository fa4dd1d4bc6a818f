/*
 * Combines any number of running shakes into one offset. Each Shake coroutine stores its own
 * Perlin-noise displacement under a fresh ID every frame and removes that entry when it ends.
 * Offset sums the stored entries, recomputing only when a shake has written since the last sum.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/**
 * This class is a handler for a shaking effect
 **/
public class Shaker
{
    public float Duration;
    public float Strength;

    private Vector2 cachedOffset = Vector2.zero;
    private bool dirty = false;
    private Dictionary<long, Vector2> offsets = new Dictionary<long, Vector2>();
    private Int64 NextID;

	public Vector2 Offset
	{
		get
		{
            if (dirty)
                computeOffset();
			return cachedOffset;
		}
	}

    private void computeOffset()
    {
        cachedOffset = Vector2.zero;
        foreach (var next_vector in offsets.Values)
            cachedOffset += next_vector;
        dirty = false;
    }

	//GIVES YOU LOCATION DISPLACEMENTS TO FINAL LOCATION THAT SHOULD LOOK LIKE SOMETHING SHAKEN
	public IEnumerator Shake(float _duration, float _strength)
	{
        float elapsed = 0.0f;
        var id = ++NextID;
        offsets[id] = Vector2.zero;

		float randomYStart = UnityEngine.Random.value;
		float randomXStart = UnityEngine.Random.value;

        while (elapsed < _duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / _duration;     
            // The damper stays 1 for the first three quarters, then falls linearly to 0; at 87.5%
            // it is 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

		    // Noise in 0..1 is mapped to -1..1 before being scaled by strength and damper.
		    float x = Mathf.PerlinNoise(randomXStart + elapsed * 10, 0) * 2 - 1; 
			float y = Mathf.PerlinNoise(randomYStart, elapsed * 10) * 2 - 1;

			x *= _strength * damper;
			y *= _strength * damper;

            dirty = true;
            offsets[id] = new Vector2(x, y);
            yield return null;
        }

        offsets.Remove(id);
    }
}
