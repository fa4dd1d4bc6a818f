using System;
using System.Collections.Generic;

/// <summary>
/// Score table on Game Jolt. A signed-in user scores under their own name (Verified); otherwise the
/// player is a guest who types a name.
/// </summary>
public class GameJoltScoreAPI : IScoreAPI {
	// Matches no row until a score is pushed in this run.
	private ScoreInfo lastScore = new ScoreInfo();

	public ScoreAPIMode CurrentMode { get { return GJAPI.UserName == null ? ScoreAPIMode.Guest : ScoreAPIMode.Verified; } }
	public string CurrentUser { get { return GJAPI.UserName; } }

	public void GetAllScores (Action<List<ScoreInfo>> _getCallback) {
		GJAPI.GetScores(_scores => _getCallback(_scores.ConvertAll(s => new ScoreInfo(s.Key, s.Value))));
	}

	public void PushNewScore (ScoreInfo _info, Action<bool> _addCallback) {
		lastScore = _info;
		GJAPI.AddScore(_info.Name, _info.Score, _addCallback);
	}

	public ScoreInfo GetLastScore () {
		return lastScore;
	}
}
