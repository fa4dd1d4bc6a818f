/*
 * Holds the last round's score in a static field across scene loads.
 */
using UnityEngine;

public class PersistentData : MonoBehaviour {

	public static int ScoredPoints;
}
