/*
 * Tracks the run's score and restores it from PlayerPrefs when the last scene ended with
 * DEATH_CHECK stored as 0, which SpaceManager.ReturnHome does. Every UpdateShowScoreInterval
 * seconds it sends UIManager a shown value, which Utility.UpdateShow updates from the real score.
 */
using System.Collections;
using UnityEngine;

public class ScoreManager : SingletonBehavior<ScoreManager> {
  public const string CURRENT_SCORE = "CurrentPlayer";
  public const string HIGHEST_SCORE = "Highest";
  public const string DEATH_CHECK = "Death";
  private int m_currentScore;
  private int m_showScore;
  public float UpdateShowScoreInterval = 0.1f;

  public bool IsFromDeath { get; set; }

  protected override void Awake() {
    m_currentScore = 0;
    IsFromDeath = true;
    // A stored 0 marks a return rather than a death. Writing 1 right after it means the next load
    // counts as a death unless 0 is stored again first.
    if (PlayerPrefs.HasKey(DEATH_CHECK) && PlayerPrefs.GetInt(DEATH_CHECK) == 0) {
      m_currentScore = PlayerPrefs.GetInt(CURRENT_SCORE);
      IsFromDeath = false;
    }
    PlayerPrefs.SetInt(DEATH_CHECK, 1);
    m_showScore = m_currentScore;
  }

  protected override void Start() {
    StartCoroutine(UpdateShowScore());
  }

  private void Update() {
 
  }

  private IEnumerator UpdateShowScore() {
    while (true) {
      Utility.UpdateShow(ref m_showScore, m_currentScore);
      SingletonBehavior<UIManager>.Instance.DisplayScore = m_showScore;
      yield return new WaitForSeconds(UpdateShowScoreInterval);
    }
  }

  public void ChangeScore(int delta) {
    m_currentScore += delta;
  }

  public void SaveScore() {
    PlayerPrefs.SetInt(CURRENT_SCORE, m_currentScore);
    // GetInt yields 0 when no high score is stored yet, so any positive score becomes the first
    // high score.
    int last = PlayerPrefs.GetInt(HIGHEST_SCORE);
    if (m_currentScore > last) {
      // Replace High Score
      PlayerPrefs.SetInt(HIGHEST_SCORE, m_currentScore);
    }
  }

  [ContextMenu("Reset High Score")]
  public void ResetScore() {
    PlayerPrefs.SetInt(HIGHEST_SCORE, 0);
  }

}
