/*
 * Shows the end screen: this run's and the highest score from PlayerPrefs, plus one random tip.
 * Any key fades to black and then loads scene 1; Escape quits. OnGUI redraws everything on each
 * GUI event and draws the fade texture last, so it covers the rest as opacity rises.
 */
using UnityEngine;
using System;
using System.Collections;

public class EndSceneControl : MonoBehaviour {

	public Texture StartPic;
	public Texture Black;
	public Font MyFont;
	public string[] tips;
	private int tipNum;
	private Matrix4x4 matrix;
	private int myScore;
	private int highScore;
	private bool isOpening=false;
	private float opacity=0;
	private bool isFadingOut=false;
	private float fadingSpeed=2;
	// Use this for initialization
	void Start () {
		// Scales GUI coordinates so the label rects are written in a 1134 by 638 space. On a
		// screen 1920 wide, x 750 lands at about 1270.
		matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (((float)Screen.width) / 1134, Screen.height / 638f, 1));
		// GetInt returns 0 when the key is missing.
		myScore = PlayerPrefs.GetInt ("CurrentPlayer");
		highScore = PlayerPrefs.GetInt ("Highest");
		tips= new string[]{"Maybe you already know this, but white items are flammable and black ones are not.",
			"Something out of reach? Try double jumping.",
			"Burning calenders don't go well with black items.",
			"Rolling causes your flame to go out, but not as quickly as jumping.",
			"Ming Dynasty Vase - $7,634",
			"Purple Tentacle",
			"Don't dodge the doge","Patience is the greatest of all virtues.",
			"There are only two types of things in the world.","Lights on the ceiling may surprise you.",
			"Team: Sam Example, Jo Sample, Lee Placeholder"};
		// The int overload of Range excludes its upper bound, so the index falls between 0 and
		// tips.Length - 1.
		tipNum = UnityEngine.Random.Range (0, tips.Length);
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();	
		}else if (Input.anyKeyDown) {
			if(!isOpening){
				isOpening=true;
				StartCoroutine(Opening());
			}
		}
	}

	void OnGUI() {
		// The background is drawn with the identity matrix so it fills the real screen; only the
		// labels use the scaled matrix.
		GUI.matrix = Matrix4x4.identity;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), StartPic);

		GUI.matrix = matrix;
		GUIStyle labelStyle = new GUIStyle();
		labelStyle.font=MyFont;
		labelStyle.fontSize = 50;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		labelStyle.normal.textColor = Color.yellow;
		Rect position = new Rect(250, 70, 148, 50);
		GUI.TextField(position, "YOUR DAMAGE $ "+myScore.ToString (),labelStyle);
		// The high score label turns white when it beats this run, and stays yellow when this run
		// ties or sets it.
		if (highScore > myScore) {
				
			labelStyle.normal.textColor = Color.white;
		}
		position = new Rect (750, 70, 148, 50);
		GUI.TextField (position, "HIGH SCORE $ "+highScore.ToString (), labelStyle);

		labelStyle.fontSize = 25;
		labelStyle.normal.textColor = Color.yellow;
		labelStyle.alignment=TextAnchor.LowerRight;
		position = new Rect (780, 290, 300, 200);
		labelStyle.clipping=TextClipping.Clip;
		labelStyle.wordWrap = true;
		GUI.TextField (position, "Tip: " + tips [tipNum], labelStyle);

		if (isFadingOut) {
			// Alpha comes from opacity so Black fades in over the labels. At fadingSpeed 2 the
			// fade takes about half a second.
			Color tempColor=GUI.color;
			tempColor.a=opacity;
			GUI.color=tempColor;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Black);	
		}
	}

	IEnumerator Opening(){
		isFadingOut = true;
		while (opacity < 1) {
			opacity+=fadingSpeed*Time.deltaTime;
			yield return null;		
		}
		Application.LoadLevel (1);
	}

	/// <summary>
	/// Cycles tipNum through tips once per second, wrapping back to 0 with modulo.
	/// </summary>
	IEnumerator testWords(){
		while(true){
			tipNum++;
			tipNum %= tips.Length;
			yield return new WaitForSeconds(1);
		}
	}
}
