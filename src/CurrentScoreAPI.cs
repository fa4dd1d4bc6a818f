/*
 * Picks the score backend once at startup: Start stores a LocalScoreAPI or GameJoltScoreAPI in the
 * static Instance, unless one already exists.
 */
using UnityEngine;

public class CurrentScoreAPI : MonoBehaviour
{

  public ScoreAPI CurrentAPI;

  public static IScoreAPI Instance
  {
    get;
    private set;
  }

  private void Start()
  {
    if (Instance == null)
    {
      switch (CurrentAPI)
      {
        case ScoreAPI.Local:
          Instance = new LocalScoreAPI();
          break;
        case ScoreAPI.GameJolt:
          Instance = new GameJoltScoreAPI();
          break;
      }
    }
  }
}
