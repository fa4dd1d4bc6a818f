/*
 * Defines a score backend whose fetch and push report back through callbacks, plus enums for
 * choosing the backend and for guest or verified mode.
 */
using System.Collections.Generic;
using System;

public interface IScoreAPI {
	ScoreAPIMode CurrentMode { get; }
	string CurrentUser { get; }
	void GetAllScores (Action<List<ScoreInfo>> _getCallback);
	void PushNewScore (ScoreInfo _info, Action<bool> _addCallback);
	ScoreInfo GetLastScore();
}

public enum ScoreAPI {
	Local,
	GameJolt
}

public enum ScoreAPIMode {
	Guest,
	Verified
}
