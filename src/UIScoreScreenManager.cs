/*
 * Score screen. Awake starts music, and Start shows the last scored points. In guest mode the name
 * input is focused, the table is shown, and the score is pushed once a name is entered. Otherwise
 * the input and button are hidden, the score tween plays, and the score is pushed under the
 * current user right away. Every push refreshes the table from its completion callback.
 */
using System;
using UnityEngine;

public class UIScoreScreenManager : MonoBehaviour {

    public UILabel CurrentScore;

    public ScoreTable ScoreTable;
    public UILabel NameLabel;
    public UIInput NameInput;
    public UIButton AddButton;
    public TweenPosition ScoreTween;

    void Start() {
        CurrentScore.text = PersistentData.ScoredPoints.ToString();
        if (CurrentScoreAPI.Instance.CurrentMode == ScoreAPIMode.Guest) {
            this.NameInput.isSelected = true;
            // The table is shown before a name is entered, so the guest sees the existing scores.
            UpdateScoreTable();
        } else {
            this.NameInput.gameObject.SetActive(false);
            this.AddButton.gameObject.SetActive(false);
            ScoreTween.PlayForward();
            CurrentScoreAPI.Instance.PushNewScore(new ScoreInfo(CurrentScoreAPI.Instance.CurrentUser, PersistentData.ScoredPoints), _s => UpdateScoreTable());
        }
    }

    void Awake() {
        AudioManager.PlayMusic("Big Rock", 0.4f);
    }

    public void OnNameEnteredStrip() {
        // Only text longer than one character is submitted, after trailing '|' characters are
        // trimmed off.
        if (NameLabel.text.Length > 1) {
            NameLabel.text = NameLabel.text.TrimEnd('|');
            OnNameEntered();
        }
    }

    public void OnNameEntered() {
        // An empty name pushes nothing, and the input stays open.
        if (NameLabel.text.Length == 0) {
            return;
        }

        CurrentScoreAPI.Instance.PushNewScore(new ScoreInfo(NameLabel.text, PersistentData.ScoredPoints), _s => UpdateScoreTable());
        // The score is pushed once; the name can't be entered again.
        this.NameInput.gameObject.SetActive(false);
        this.AddButton.gameObject.SetActive(false);
    }

    // Update the score table and highlight last user score, if there is one
    public void UpdateScoreTable() {
        // The old rows are cleared at once; new rows arrive when GetAllScores calls back.
        ScoreTable.Clear();
        CurrentScoreAPI.Instance.GetAllScores(_scores => {
            ScoreInfo lastScore = CurrentScoreAPI.Instance.GetLastScore();
            // The highlight goes to the first entry whose name matches the last score. FindIndex
            // gives -1 when nothing matches, so no row is highlighted.
            int lastScoreIndex = _scores.FindIndex(s => s.Name == lastScore.Name);

            // Add all scores to the table
            for (int i = 0; i < _scores.Count; i++) {
                ScoreInfo info = _scores[i];
                ScoreTable.AddScore(info.Name, info.Score, lastScoreIndex == i);
            }
        });
    }

    void Update() {

    }
}
