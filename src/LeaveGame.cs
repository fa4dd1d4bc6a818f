/*
 * Quits the application on click, except in the web player.
 */
using UnityEngine;

public class LeaveGame : MonoBehaviour {
	
	
	void OnClick (){
		if (!Application.isWebPlayer) {
			Application.Quit ();
		}
	}
}
