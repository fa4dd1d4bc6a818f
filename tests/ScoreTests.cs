/*
 * Tests the game-over score screen and the score services. The local board saves a typed name
 * under the data path and shows it again on the next run. GameJolt pushes a known user's score at
 * once but asks a guest for a name. The Menu button returns without a second score service, and an
 * empty name is refused. Both services list scores highest first and report the last one pushed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ScoreTests
{
	// GameOver reached with this score, from the started menu (the ScoreService is kept).
	static void Over(int _points)
	{
		// The score is handed over through PersistentData before GameOver loads; two frames let
		// the screen build.
		PersistentData.ScoredPoints = _points;
		Application.LoadLevel("GameOver");
		Play.Frames(2);
	}

	static void Enter(string _name)
	{
		// One frame passes after typing before Return submits the name.
		Input.Type(_name);
		Play.Frames(1);
		Play.Press(KeyCode.Return);
	}

	// The table's rows as "NAME SCORE", "*" marking the highlighted one.
	static string Rows()
	{
		var rows = Object.FindObjectOfType<UIScoreScreenManager>().ScoreTable.transform.Cast<Transform>()
			.Select(t => t.GetComponent<ScoreEntryConfig>())
			.Select(r => r.NameLabel.text + " " + r.ScoreLabel.text + (r.BGSprite.color == r.HighlightColor ? " *" : ""));
		return string.Join(", ", rows);
	}

	[Fact]
	public void LocalBoardSavesTheTypedNameAndKeepsItForTheNextRun()
	{
		string dir = Path.Combine(Path.GetTempPath(), "t5-scores-" + Guid.NewGuid().ToString("N"));
		// Both menus get the same data path, so the second run reads the board the first one
		// saved.
		Play.Menu(_dataPath: dir);
		Over(1234);
		Assert.Equal("1234", Object.FindObjectOfType<UIScoreScreenManager>().CurrentScore.text);
		Enter("Ann");
		Assert.Equal("Ann 1234 *", Rows());
		Assert.NotEmpty(Directory.GetFiles(dir));

		Play.Menu(_dataPath: dir);
		Over(99);
		// The earlier entry is shown without its highlight, and the new row is highlighted below
		// it.
		Assert.Equal("Ann 1234", Rows());
		Enter("Cy");
		Assert.Equal("Ann 1234, Cy 99 *", Rows());
	}

	[Fact]
	public void GameJoltPushesAtOnceForTheUserAndLetsAGuestTypeAName()
	{
		Play.Menu(ScoreAPI.GameJolt, "NAME");
		Over(500);
		// With a user name, no name input appears and the row is shown at once; a guest sees an
		// empty table until a name is entered.
		Assert.False(GameObject.Find("NameInput"));
		Assert.Equal("NAME 500 *", Rows());

		Play.Menu(ScoreAPI.GameJolt);
		Over(700);
		Assert.True(GameObject.Find("NameInput"));
		Assert.Equal("", Rows());
		Enter("Bob");
		Assert.Equal("Bob 700 *", Rows());
	}

	[Fact]
	public void MenuButtonReturnsToMainMenuKeepingOneScoreService()
	{
		Play.Menu();
		GameObject service = GameObject.Find("ScoreService");
		IScoreAPI api = CurrentScoreAPI.Instance;
		Over(10);
		Play.Printed();
		Play.Click("Menu");
		Play.Frames(2);
		Assert.Contains("scene: MainMenu", Play.Printed());
		Assert.True(service);
		Assert.Equal(1, Play.Count<CurrentScoreAPI>());
		Assert.Same(api, CurrentScoreAPI.Instance);
	}

	[Fact]
	public void EmptyNameIsRefusedAndOneLetterIsTaken()
	{
		Play.Menu();
		Over(300);
		Play.Press(KeyCode.Return);
		Assert.Equal("", Rows());
		// Return on an empty field records nothing, so the last score has no name.
		Assert.Null(CurrentScoreAPI.Instance.GetLastScore().Name);

		Enter("A");
		Assert.Equal("A 300 *", Rows());
	}

	[Fact]
	public void ScoreApisKeepHighestFirstAndGiveTheLastPushed()
	{
		// A fresh data path and a cleared GJAPI give both services an empty start.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "t5-api-" + Guid.NewGuid().ToString("N"));
		GJAPI.Clear();
		foreach (IScoreAPI api in new IScoreAPI[] { new LocalScoreAPI(), new GameJoltScoreAPI() }) {
			Assert.Null(api.GetLastScore().Name);
			bool pushed = false;
			foreach (var s in new[] { ("a", 10), ("b", 30), ("c", 20), ("d", 20) })
				api.PushNewScore(new ScoreInfo(s.Item1, s.Item2), _ok => pushed = _ok);
			Assert.True(pushed);
			List<ScoreInfo> all = null;
			api.GetAllScores(_s => all = _s);
			// c and d tie at 20 and stay in push order, so the list reads b c d a and the last
			// pushed is d.
			Assert.Equal("b c d a", string.Join(" ", all.Select(s => s.Name)));
			Assert.Equal("d", api.GetLastScore().Name);
		}
	}
}
