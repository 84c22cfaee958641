/*
 * Runs one flame body, either player-driven or dormant until lit, in one of two modes picked by
 * Type. Type 0 rolls a rectangle over its grounded corners and jumps; Type 1 launches upward once
 * and drifts sideways. Life counts flames: rolls and jumps spend it, and Fires shows one flame per
 * remaining point. At zero, the score is banked, the body turns into a black Obstacle, and PlayEnd
 * fades the music and loads scene 2. Touching a disabled Flammable body enables that body and
 * marks this one IsDead, which hands control to the new body.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class CharactorControl : MonoBehaviour {
	public int Type;
	public int Life=5;
	public float JumpSpeed=8;
	/// <summary>
	/// Number of free rolls. nowRollLeft counts down from it, and the count refills after a charged
	/// roll or a jump.
	/// </summary>
	private int RollCost=3;
	private float rollSpeed=120f;
	private float deltaSpeed=2f;
	/// <summary>
	/// Upward speed given once, when a Type 1 body starts flying.
	/// </summary>
	private float flyingSpeed=6f;
	/// <summary>
	/// Horizontal speed while a flying body is steered.
	/// </summary>
	private float slidingSpeed=2f;
	public float Width=2.22f;
	public float Height=1.91f;
	public bool IsEnabled;
	public bool IsDead;
	public GameObject[] Fires;
	public Sprite BlackSprite;
	public CornerControl[] Corners;
	private CameraFollow mainCamera;
	private SpriteRenderer spriteRenderer;
	private ScoreSystemControl scoreSystem;
	private Rigidbody2D rigidbody2d;
	/// <summary>
	/// 0 when idle, -1 during a right roll, 1 during a left roll. RotateRec clears it after its
	/// wait, and so does first contact with an obstacle.
	/// </summary>
	private int isMoving=0;
	/// <summary>
	/// Transforms of the corners currently on the ground, sorted by x and rebuilt on every Rolling
	/// frame.
	/// </summary>
	private List<Transform> corners;
	private GameObject lastObs;
	/// <summary>
	/// The isMoving value that was in progress when the current obstacle was hit, or 0 when free. A
	/// roll in that same direction is refused.
	/// </summary>
	private int cantMove=0;
	private bool isHittingGround=false;
	private int nowRollLeft;
	private bool isFlying=false;
	private bool isFalling=false;
	public int Score;
	/// <summary>
	/// True for a flame slot once its fade-out has started, so LosingFire runs only once per flame.
	/// </summary>
	private bool[] isPutOff;
	private bool isPlayingEnd=false;
	private AudioManagerControl audioManager;
	// Use this for initialization
	void Awake () {
		corners = new List<Transform> ();
		nowRollLeft = RollCost;
	}

	void Start () {
		rigidbody2d = GetComponent<Rigidbody2D> ();
		spriteRenderer = GetComponent<SpriteRenderer> ();
		GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
		if (cameraObject != null) {
			mainCamera=cameraObject.GetComponent<CameraFollow>();
		}
		GameObject scoreObject= GameObject.FindGameObjectWithTag ("ScoreSystem");
		if (scoreObject != null) {
			scoreSystem=scoreObject.GetComponent<ScoreSystemControl>();
		}
		GameObject audioObject = GameObject.FindGameObjectWithTag ("AudioManager");
		if (audioObject != null) {
			audioManager=audioObject.GetComponent<AudioManagerControl>();	
		}
		isPutOff = new bool[Fires.Length];
		for (int i = 0; i < isPutOff.Length; i++) {		
			isPutOff [i] = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Reached on every frame once Life is gone. Score is zeroed after the first banking, so
		// later frames pass 0, and isPlayingEnd lets PlayEnd start only once.
		if (Life <= 0) {
			scoreSystem.ChangePoint(Score);
			Score=0;
			spriteRenderer.sprite = BlackSprite;
			// The Obstacle tag makes this body count as a scoring, blocking obstacle in other
			// bodies' collision handlers.
			gameObject.tag = "Obstacle";
			IsEnabled = false;
			for (int i=0;i<Fires.Length;i++) {
				if (Fires [i] != null)
					Fires [i].SetActive (false);
			}
			if(!isPlayingEnd){
				isPlayingEnd=true;
				StartCoroutine(PlayEnd());
			}
			return;
		}

		if (!IsEnabled) {
			return;
		}

		// Dead after lighting another body: the body blacks out the same way, but without the end
		// sequence, because play goes on with the newly enabled body.
		if (IsDead) {
			spriteRenderer.sprite = BlackSprite;
			gameObject.tag = "Obstacle";
			IsEnabled = false;
			for (int i=0;i<Fires.Length;i++) {
				if (Fires [i] != null)
					Fires [i].SetActive (false);
			}
			return;
		}

		CheckFire ();

		if (IsEnabled && !IsDead)
			mainCamera.FocusPoint = gameObject.transform;

		
		if (Type == 0) {
			Rolling ();
		} else if (Type == 1) {
			Flying();
		}
	}

	void Rolling () {

		rigidbody2d.gravityScale = 1;
		UpdateCorners();

		if (Input.GetKeyDown (KeyCode.D) || Input.GetKeyDown (KeyCode.RightArrow)) {
			// A right roll needs no roll in progress, at least one grounded corner, and the right
			// direction not blocked (cantMove is not -1).
			if (isMoving == 0 && corners.Count > 0 && cantMove!=-1) {	//turn right

				isMoving=-1;
				// Example with RollCost 3: three rolls take nowRollLeft from 3 to 0, and the
				// fourth costs a Life and refills it to 3.
				if (nowRollLeft > 0)
					nowRollLeft--;
				else {
					Life--;
					nowRollLeft=RollCost;
				}
				if(corners.Count==1){
					StartCoroutine(RotateRec(-1,corners[0]));
				}
				else {
					StartCoroutine(RotateRec(-1,corners[1]));
				}
			}
		}
		if (Input.GetKeyDown (KeyCode.A) || Input.GetKeyDown (KeyCode.LeftArrow)) {
			if(isMoving == 0 && corners.Count > 0 && cantMove != 1){	//turn left
				isMoving=1;
				if(nowRollLeft>0)
					nowRollLeft--;
				else{
					Life--;
					nowRollLeft=RollCost;
				}
				StartCoroutine(RotateRec(1,corners[0]));
			}
		}

		// A jump has no ground check, so it also works in mid-air. Each jump costs a Life and
		// refills the free roll count.
		if (Input.GetKeyDown (KeyCode.W) || Input.GetKeyDown (KeyCode.UpArrow)) {	//jump

			Vector2 force=rigidbody2d.velocity;
			force.y = JumpSpeed;
			rigidbody2d.velocity=force;
			Life--;
			nowRollLeft=RollCost;
		}

		// Held keys steer only when no corner touches ground, at a quarter of JumpSpeed: 8 * 0.25
		// = 2 units per second.
		if (0 == corners.Count) {
						if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow)) {
				Vector2 force = rigidbody2d.velocity;
				force.x = JumpSpeed * 0.25f;
				rigidbody2d.velocity=force;
						} else if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow)) {
				Vector2 force=rigidbody2d.velocity;
				force.x = -JumpSpeed * 0.25f;
				rigidbody2d.velocity=force;
						}
		}
	}

	void Flying() {
		// The first Flying frame launches the body straight up under low gravity and plays
		// "Calender 2" on the object tagged CalenderSoundPlayer. Later frames only steer.
		if (!isFlying) {
			rigidbody2d.velocity=new Vector2(0,flyingSpeed);
			rigidbody2d.gravityScale=0.1f;
			isFlying=true;
			GameObject soundPlayer=GameObject.FindGameObjectWithTag("CalenderSoundPlayer");
			audioManager.PlaySound(soundPlayer,"Calender 2",false);
		} else {
			// isFalling latches true once vertical speed goes negative and is never cleared. That
			// latch enables the landing damage in OnCollisionEnter2D.
			if(rigidbody2d.velocity.y<0){
				isFalling=true;
			}
			if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow)) {
				Vector2 force=rigidbody2d.velocity;
				force.x=slidingSpeed;
				rigidbody2d.velocity=force;
			}
			else if(Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow)){
				Vector2 force=rigidbody2d.velocity;
				force.x=-slidingSpeed;
				rigidbody2d.velocity=force;
			}
		}
	}

	/// <summary>
	/// Tips the body over by pushing sideways at a point above its centre: direc -1 pushes toward
	/// +x and direc 1 toward -x. The roll is treated as finished after a fixed 1.2 s, when isMoving
	/// returns to 0.
	/// </summary>
	IEnumerator RotateRec(int direc,Transform hubPoint) {

		rigidbody2d.fixedAngle = false;
		var forceCenter = new Vector2(0f,0f);	//set the rotating point
		forceCenter.x= transform.position.x;
		forceCenter.y= transform.position.y;

		
		// diaLength becomes the largest distance between any two corners, which is the body's
		// diagonal.
		float diaLength = 0f;
		for (int i=0; i<Corners.Length; i++){
						for (int j=0; j<Corners.Length; j++){
								diaLength = Mathf.Max(diaLength, Dist(Corners[i].transform.position, Corners[j].transform.position));
						}
				}

				float maxHeight = transform.position.y;
				for (int i=0; i<Corners.Length; i++){
						maxHeight = Mathf.Max(maxHeight, Corners[i].transform.position.y);
				}

				// Lifts the push point by the diagonal minus the top corner's height above the
				// centre. For example, a diagonal of 2.93 with the top corner 0.96 above the
				// centre lifts it by 1.97. An off-centre push produces torque as well as a shove.
				if (diaLength - (maxHeight-transform.position.y) > 0) {
			forceCenter.y = forceCenter.y + (diaLength - (maxHeight - transform.position.y));
				}

				Debug.Log (transform.position.y + " " + forceCenter.y + " " + diaLength);

		
		// The force is 100 times the mass, so the kick gives the same acceleration whatever the
		// mass.
		rigidbody2d.AddForceAtPosition (new Vector2 (direc * -100 * rigidbody2d.mass, 0), forceCenter);
		yield return new WaitForSeconds (1.2f);
		isMoving = 0;
	}

	void UpdateCorners () {	//deal with the detected corners
		// The previous count is kept so a landing can be detected: isHittingGround is true only on
		// a frame where more corners touch than before and at least two touch.
		int tempCorNum = corners.Count;
		corners.Clear ();
		foreach (CornerControl corner in Corners) {
			if (corner.isOnGround) {	
				corners.Add (corner.gameObject.transform);
			}
		}
		corners = corners.OrderBy (o => o.position.x).ToList();

		if (corners.Count > tempCorNum && corners.Count>1) {
			isHittingGround=true;
		} else {
			isHittingGround=false;
		}
	}
	void CheckFire () {	//show fires while alive, put off the lost ones

		if (IsEnabled) {
			for (int i=0; i<Fires.Length; i++) {
				if (Fires [i] != null){
					// Flames with an index below Life stay lit. For example, Life 3 with five
					// Fires keeps flames 0 to 2 on and starts fading flames 3 and 4, once each.
					if(i<Life)
						Fires [i].SetActive (true);
					else if(!isPutOff[i]){
						isPutOff[i]=true;
						StartCoroutine(LosingFire(Fires[i]));
					}
				}
			}
		}
	}

	void OnCollisionEnter2D (Collision2D col) {

		if (!IsEnabled)
			return;

		// Each new contact with an Obstacle adds 1 through ChangePoint.
		if (col.gameObject.tag.Equals ("Obstacle")) {
			scoreSystem.ChangePoint(1);
		}
		// Once a flying body has started to fall, it loses a Life on every new contact except with
		// Flammable or Ceiling objects.
		if(Type==1&&isFalling&&!col.gameObject.tag.Equals("Flammable")&&!col.gameObject.tag.Equals("Ceiling")){
			Life--;
		}
	}

	void OnCollisionStay2D (Collision2D col) {

		if (!IsEnabled)
			return;

		if (Type == 0 && col.gameObject.tag.Equals ("Obstacle")) {
			// Only the first Stay frame against a given obstacle records the blocked direction.
			// The roll in progress becomes cantMove, and isMoving is cleared so a new roll can
			// start, though not the same way.
			if (lastObs == null || !col.gameObject.Equals(lastObs)){
				cantMove=isMoving;
				isMoving=0;
				lastObs=col.gameObject;
			}
		}
		if (col.gameObject.tag.Equals ("Flammable")) {
			// Any Flammable object is expected to carry CharactorControl. The touched body is
			// enabled, this one is marked dead, and its Score is banked. An object with that exact
			// name also plays "Lighting Fixture" on itself.
			CharactorControl charactor=col.gameObject.GetComponent<CharactorControl>();
			if(!charactor.IsEnabled&&!IsDead){
				charactor.IsEnabled=true;
				audioManager.PlaySound(audioManager.gameObject,"Engulf Short",false);
				if(col.gameObject.name.Equals("px-_0003_LCD-Screen")){
					audioManager.PlaySound(col.gameObject,"Lighting Fixture",false);	
				}
				IsDead=true;
				scoreSystem.ChangePoint(Score);
				Score=0;
			}
		}
	}

	void OnCollisionExit2D (Collision2D col) {
		if (col.gameObject.tag.Equals ("Obstacle")) {
			// Leaving an obstacle unblocks both directions.
			cantMove=0;
			lastObs=null;
		}
	}

	IEnumerator PlayEnd(){

		// Fades the BGMPlayer source linearly over 2 s as volume = (2 - t) / 2, giving 1 at t = 0
		// and 0.5 at t = 1. It then waits 1 s and loads scene index 2.
		GameObject BGMplayer=GameObject.FindGameObjectWithTag("BGMPlayer");
		AudioSource audio= BGMplayer.GetComponent<AudioSource> ();
		float nowTime = 0f;
		var lowVolume = 0f;
		var volumeTime = 2f;
		while (nowTime <= volumeTime) {
			nowTime += Time.deltaTime;
			audio.volume = (1-lowVolume) * (volumeTime-nowTime) / volumeTime + lowVolume;
			yield return null;
		}
		yield return new WaitForSeconds(1);
		Application.LoadLevel (2);
	}

	/// <summary>
	/// Detaches the flame so it stays where it went out, shrinks startSize by a factor of 1.1 each
	/// frame for 0.8 s, then hides it. Because the shrink is per frame, the final size depends on
	/// frame rate.
	/// </summary>
	IEnumerator LosingFire(GameObject fire){
		fire.transform.parent = null;
		ParticleSystem particle = fire.GetComponent<ParticleSystem>();
		float curTime=0f;
		while(curTime<0.8f){
			particle.startSize/=1.1f;
			curTime+=Time.deltaTime;
			yield return null;
		}
		fire.SetActive(false);
	}

	/// <summary>
	/// Transform positions convert to Vector2 here, so z is ignored.
	/// </summary>
	private float Dist(Vector2 pos1, Vector2 pos2) {
		return Mathf.Sqrt ((pos1.x - pos2.x) * (pos1.x - pos2.x) + (pos1.y - pos2.y) * (pos1.y - pos2.y));
	}
}
