using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Score table kept in a file on this machine, highest first; every player is a guest who types a name.
/// </summary>
public class LocalScoreAPI : IScoreAPI {
	private readonly string path;
	private readonly List<ScoreInfo> scores;
	// Matches no row until a score is pushed in this run.
	private ScoreInfo lastScore = new ScoreInfo();

	public ScoreAPIMode CurrentMode { get { return ScoreAPIMode.Guest; } }
	public string CurrentUser { get { return null; } }

	public LocalScoreAPI () {
		path = Path.Combine(Application.persistentDataPath, "scores.xml");
		// Checked first so a first run does not log a failed read.
		scores = (File.Exists(path) ? XMLHandler.Deserialize<List<ScoreInfo>>(path) : null) ?? new List<ScoreInfo>();
	}

	public void GetAllScores (Action<List<ScoreInfo>> _getCallback) {
		_getCallback(scores);
	}

	public void PushNewScore (ScoreInfo _info, Action<bool> _addCallback) {
		// Inserted before the first lower score, so equal scores keep their order.
		int index = scores.FindIndex(s => s.Score < _info.Score);
		scores.Insert(index < 0 ? scores.Count : index, _info);
		XMLHandler.Serialize(path, scores);
		lastScore = _info;
		_addCallback(true);
	}

	public ScoreInfo GetLastScore () {
		return lastScore;
	}
}
