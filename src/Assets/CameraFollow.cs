/*
 * Each frame, moves the camera along x toward FocusPoint once the gap is wider than xMargin, then
 * clamps the result to minX..maxX. The y and z positions are kept.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Transform FocusPoint;
	public float xMargin = 1f;
	public float xSmooth = 8f;
	public float maxX=0;
	public float minX=0;

	// Use this for initialization
	void Awake () {
		
	}

	bool CheckXMargin () {
		return Mathf.Abs (transform.position.x - FocusPoint.position.x) > xMargin;
	}
	
	// Update is called once per frame
	void Update () {
		TrackPlayer ();
	}

	void TrackPlayer () {
		var targetX = transform.position.x;
		var targetY = transform.position.y;

		if (CheckXMargin ())
			targetX = Mathf.Lerp (transform.position.x, FocusPoint.position.x, xSmooth * Time.deltaTime);
		targetX = Mathf.Clamp (targetX, minX, maxX);
		transform.position = new Vector3 (targetX, transform.position.y, transform.position.z);
	}
}
