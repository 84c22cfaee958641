/*
 * Shows a full-screen white flash: Flash sets opacity to 1, Update lowers it by FadeSpeed per
 * second down to 0, and OnGUI draws White at that alpha.
 */
using UnityEngine;

public class FadeControl : MonoBehaviour {
	public Texture White;
	public float FadeSpeed=1f;
	private float opacity=0;

	// Update is called once per frame
	void Update () {
		opacity = Mathf.Max (0, opacity - FadeSpeed * Time.deltaTime);
	}

	void OnGUI () {
		if (opacity > 0) {
			GUI.matrix = Matrix4x4.identity;
			Color oldColor = GUI.color;
			Color tempColor = oldColor;
			tempColor.a = opacity;
			GUI.color = tempColor;
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), White);
			GUI.color = oldColor;
		}
	}

	public void Flash () {
		opacity = 1;
	}
}
