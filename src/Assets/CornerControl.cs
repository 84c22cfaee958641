using UnityEngine;

public class CornerControl : MonoBehaviour {

	public bool isOnGround=false;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Any non-Flammable overlap counts as ground and is set again on every physics step.
	/// </summary>
	void OnTriggerStay2D (Collider2D col) {
		if(!col.tag.Equals("Flammable"))
			isOnGround = true;
	}

	void OnTriggerExit2D (Collider2D col) {
		// Leaving any non-Flammable collider clears the flag, even if another one still overlaps,
		// until the next stay.
		if(!col.tag.Equals("Flammable"))
			isOnGround = false;
	}
}
