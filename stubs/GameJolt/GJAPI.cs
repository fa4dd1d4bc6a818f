// Stand-in for the Game Jolt score service: the signed-in user and one score table for the run, answered through callbacks.
using System;
using System.Collections.Generic;

public static class GJAPI {
	/// <summary>
	/// Name of the signed-in user; null when nobody is signed in.
	/// </summary>
	public static string UserName;

	// Highest first; equal scores keep the order they came in.
	private static readonly List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();

	public static void AddScore (string _name, int _score, Action<bool> _callback) {
		int index = scores.FindIndex(s => s.Value < _score);
		scores.Insert(index < 0 ? scores.Count : index, new KeyValuePair<string, int>(_name, _score));
		_callback(true);
	}

	public static void GetScores (Action<List<KeyValuePair<string, int>>> _callback) {
		_callback(new List<KeyValuePair<string, int>>(scores));
	}

	/// <summary>
	/// Signs the user out and empties the table.
	/// </summary>
	public static void Clear () {
		UserName = null;
		scores.Clear();
	}
}
