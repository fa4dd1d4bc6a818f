/// <summary>
/// One row of a score table. The empty constructor is for the XML serializer.
/// </summary>
public class ScoreInfo {
	public string Name;
	public int Score;

	public ScoreInfo () {
	}

	public ScoreInfo (string _name, int _score) {
		Name = _name;
		Score = _score;
	}
}
