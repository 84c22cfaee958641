using UnityEngine;

public class GeneralSettingControl : MonoBehaviour {
	public AudioSource Audio;
	// Use this for initialization
	void Start () {
		// The object and its Audio survive scene loads, so this runs in every scene.
		DontDestroyOnLoad (gameObject);
		Screen.showCursor = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The arrow-key sound plays only in scene 0.
		if (Application.loadedLevel == 0) {
			if (Input.GetKeyDown (KeyCode.UpArrow) || Input.GetKeyDown (KeyCode.RightArrow) || Input.GetKeyDown (KeyCode.LeftArrow) || Input.GetKeyDown (KeyCode.DownArrow)) {
				Audio.Play ();	
			}
		}
	}
}
