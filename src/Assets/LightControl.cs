/*
 * Acts once, on the first Flammable trigger. It mutes BGMPlayer, plays the light song on
 * LightPlayer, converts each listed obstacle and calls fadeControl.Flash. After 11 seconds, the
 * same span as ConvertObstacleControl's change time, it restores BGM volume to 1 and stops the
 * song if it is still current.
 */
using UnityEngine;
using System.Collections;

public class LightControl : MonoBehaviour {
	public GameObject BGMPlayer;
	public GameObject LightPlayer;
	public FadeControl fadeControl;
	public ConvertObstacleControl[] ConvertObstacles;
	private AudioManagerControl audioManager;
	private bool isUsed=false;
	// Use this for initialization
	void Start () {
		GameObject audioObject = GameObject.FindGameObjectWithTag ("AudioManager");
		if (audioObject != null) {
			audioManager = audioObject.GetComponent<AudioManagerControl> ();
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter2D (Collider2D col) {	//convert all the obstacles when calender hit light
		if (col.tag.Equals ("Flammable") && !isUsed) {
			audioManager.PlaySound(gameObject,"8-Bit Flame",false);
			StartCoroutine(TurnDownBGM());
			foreach(ConvertObstacleControl obstacle in ConvertObstacles){
				obstacle.Convert();
			}
			fadeControl.Flash();
			// isUsed keeps later Flammable contacts from repeating the effect.
			isUsed=true;
		}
	}

	IEnumerator TurnDownBGM() {
		audioManager.SetVolume (BGMPlayer, 0);
		audioManager.PlaySound(LightPlayer,"Light Fixture Song",false);
		yield return new WaitForSeconds(11);
		audioManager.SetVolume (BGMPlayer, 1);
		audioManager.StopSound( LightPlayer, "Light Fixture Song");
	}
}
