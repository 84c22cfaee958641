/*
 * When Convert is called, turns a black obstacle into a white Flammable object for 11 seconds.
 * Afterwards it restores the obstacle unless its CharactorControl was enabled (lit) in the
 * meantime.
 */
using UnityEngine;
using System.Collections;

public class ConvertObstacleControl : MonoBehaviour {

	public Sprite WhiteSprite;
	private float changeTime=11; //seconds
	private Sprite blackSprite;
	private SpriteRenderer spriteRenderer;
	private CharactorControl charactor;
	private bool isConverting=false;
	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer> ();
		blackSprite = spriteRenderer.sprite;
		charactor = GetComponent<CharactorControl> ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Convert() {
		if (!isConverting) {
			isConverting=true;	
			StartCoroutine(Converting());		
		}
	}

	IEnumerator Converting() {	//temporarily convert obstacles into flammable
		spriteRenderer.sprite = WhiteSprite;
		gameObject.tag = "Flammable";
		yield return new WaitForSeconds(changeTime);
		// A lit object stays Flammable and isConverting stays true, so later Convert calls do
		// nothing.
		if (!charactor.IsEnabled) {
			spriteRenderer.sprite = blackSprite;
			gameObject.tag = "Obstacle";
			isConverting=false;
		}
	}
}
