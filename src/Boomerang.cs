/*
 * Makes a Bullet slow to a stop, reverse and speed back up. It scales speed by how far the
 * remaining-life fraction is from 0.85, within a band of 0.15, and flips Direction once, the first
 * frame the fraction drops below 0.85.
 */
using UnityEngine;

[RequireComponent(typeof(Bullet))]
public class Boomerang : MonoBehaviour {

    private Bullet bullet;
    private bool hasFlipped;
    private Vector2 startSpeed;

    // Use this for initialization
    void Start() {
        bullet = GetComponent<Bullet>();
        startSpeed = bullet.Speed;
    }

    // Update is called once per frame
    void Update() {
        // The fraction falls from 1 to 0. At 1.0 diff is 0.15, so the speed is full; at 0.925 diff
        // is 0.075, so the speed is half; at 0.85 the speed is zero. Below 0.7 the speed is full
        // again.
        float diff = Mathf.Abs(bullet.LifeTimePercentage - 0.85f);
        if (diff < 0.15f) {
            bullet.Speed = startSpeed * diff / 0.15f;
        } else {
            bullet.Speed = startSpeed;
        }

        if (!hasFlipped && bullet.LifeTimePercentage < 0.85f) {
            bullet.Direction *= -1;
            hasFlipped = true;
        }
    }
}
