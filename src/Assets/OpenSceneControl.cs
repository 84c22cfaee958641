/*
 * Title screen. It draws a full-screen picture, and on the first arrow key it silences
 * audioSource, fades a black texture in and loads scene 1.
 */
using UnityEngine;
using System.Collections;

public class OpenSceneControl : MonoBehaviour {

	public Texture StartPic;
	public Texture Black;
	public AudioSource audioSource;
	public string[] tips;

	private bool isOpening=false;
	private float opacity=0;
	private bool isFadingOut=false;
	private float fadingSpeed=2;

	void Start () {
		tips= new string[]{"Maybe you already know this, but white items are flammable and black ones are not.",
			"Something out of reach? Try double jumping.",
			"Burning calenders don't go well with black items.",
			"Rolling causes your flame to go out, but not as quickly as jumping.",
			"Ming Dynasty Vase - $7,634",
			"Purple Tentacle",
			"Don't dodge the doge","Patience is the greatest of all virtues.",
			"There are only two types of things in the world.","Lights on the ceiling may surprise you.",
			"Team: Sam Example, Jo Sample, Lee Placeholder"};
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.UpArrow) || Input.GetKeyDown (KeyCode.RightArrow) || Input.GetKeyDown (KeyCode.LeftArrow) || Input.GetKeyDown (KeyCode.DownArrow)) {
			// isOpening keeps further key presses from restarting the fade.
			if(!isOpening){
				isOpening=true;
				StartCoroutine(Opening());
				audioSource.volume=0;	//so that the BGM won't play because audiosource isn't destroyed on load
			}
		}
	}
	
	void OnGUI() {
		// Alpha is forced back to 1 before the picture is drawn, so the picture stays opaque even
		// after the fade below has lowered GUI.color alpha.
		Color tempColor = GUI.color;
		tempColor.a = 1;
		GUI.color = tempColor;

		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), StartPic);
		if (isFadingOut) {
				tempColor = GUI.color;
				tempColor.a = opacity;
				GUI.color = tempColor;
				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Black);	
		}
	}

	IEnumerator Opening(){
		isFadingOut = true;
		while (opacity < 1) {
			// At fadingSpeed 2, opacity reaches 1 after about 0.5 s, for example 30 frames at 60
			// fps.
			opacity+=fadingSpeed*Time.deltaTime;
			yield return null;		
		}
		Application.LoadLevel (1);
	}
}
