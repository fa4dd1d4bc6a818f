/*
 * Knocks out any enemy entering this trigger with damage equal to its full life. It launches the
 * enemy at a random angle and speed, plays a random punch sound plus a second sound, and jolts the
 * camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuKillZone : MonoBehaviour
{
    private const string PUNCH_HIT_SECONDARY = "punch_contact_secondary";
    private static readonly List<string> PUNCH_HIT_SOUND = new List<string>
    {
        "punch_contact_01",
        "punch_contact_02",
        "punch_contact_03",
    };

    public CameraController camController;

    void OnTriggerEnter2D(Collider2D _other)
    {
        Enemy enemy = _other.GetComponent<Enemy>();
        if (enemy)
        {
            // X lies between 0.5 and 1 against a y of 1 before normalizing, so the launch always
            // leans the same way and is scaled to 3-6 units.
            Vector2 randomShot = new Vector2(Random.Range(.5f, 1f), 1f).normalized * Random.Range(3f, 6f);
            enemy.Damage(
                randomShot, 
                enemy.MaxLife,
                .2f);

            AudioManager.PlaySound(PUNCH_HIT_SOUND.GetRandom(), enemy.transform.position);
            AudioManager.PlaySound(PUNCH_HIT_SECONDARY, enemy.transform.position);
            camController.Jolt(randomShot / 1.5f, .1f);

        }

    }
}
