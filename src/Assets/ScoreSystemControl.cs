/*
 * Keeps a running score in PlayerPrefs. Start resets CurrentPlayer to 0, and ChangePoint adds
 * delta, saves it, and raises Highest when it is beaten.
 */
using UnityEngine;

public class ScoreSystemControl : MonoBehaviour {
	private int score=0;

	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt ("CurrentPlayer", 0);
	}

	public void ChangePoint (int delta) {
		score += delta;
		PlayerPrefs.SetInt ("CurrentPlayer", score);
		if (score > PlayerPrefs.GetInt ("Highest")) {
			PlayerPrefs.SetInt ("Highest", score);
		}
	}
}
