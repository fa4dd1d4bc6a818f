/*
 * Fills one score row with a name and score. The background uses HighlightColor for the current
 * player's entry and RegularColor otherwise.
 */
using UnityEngine;

public class ScoreEntryConfig : MonoBehaviour {
    public UILabel NameLabel;
    public UILabel ScoreLabel;
    public UISprite BGSprite;
    public Color HighlightColor;
    public Color RegularColor;
    
    public void Configure(string _name, int _score, bool _isCurrent) {
        NameLabel.text = _name;
        ScoreLabel.text = _score.ToString();
        BGSprite.color = _isCurrent ? HighlightColor : RegularColor;
	}
}
