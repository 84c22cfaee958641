/*
 * Singleton that draws the in-game HUD with immediate-mode GUI and handles pause input. Update
 * sizes and moves a vignette from fuel and from the positions of burning objects, fades a black
 * surround by temperature, and drives keyboard navigation of the pause menu. OnGUI draws touch
 * buttons, score, thermometer, timed messages and the pause menu every frame. Other code feeds it
 * through the Display properties and Show methods, whose coroutines clear visibility flags after a
 * delay. Most layout is authored for 1136×640 and scaled to the screen through UIMatrix, which
 * Awake builds once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIManager : SingletonBehavior<UIManager> {
	/// <summary>
	/// Reference resolution; UIMatrix scales GUI coordinates from this size to the real screen.
	/// </summary>
	public const float DEFAULT_RES_WIDTH = 1136;
	public const float DEFAULT_RES_HEIGHT = 640;
	/// <summary>
	/// Vignette scale range: no fuel maps to 0.01 and full fuel to 10.
	/// </summary>
	public const float MIN_FUEL_SCALE = 0.01f;
	public const float MAX_FUEL_SCALE = 10f;
	/// <summary>
	/// Surround alpha goes from 1 at zero temperature down to 0.3 at max temperature.
	/// </summary>
	public const float MIN_SURROUND_ALPHA = 0.3f;
	public const float MAX_SURROUND_ALPHA = 1f;
	public const float EPS = 0.001f;
	public const float DEFAULT_TEXT_TIME = 4f;
	public const float SPACE_TEXT_TIME = 5f;
	
	public Font MyFont;
	
	private int m_displayScore;
	public int DisplayScore {
		get { return m_displayScore; }
		set { m_displayScore = value; }
	}
	private int m_displayFuel;
	public int DisplayFuel {
		get { return m_displayFuel; }
		set { m_displayFuel = value; }
	}
	private int m_displayTemp;
	public int DisplayTemp {
		get { return m_displayTemp; }
		set { m_displayTemp = value; }
	}
	
	public GameObject Vignette = null;
	public SpriteRenderer BlackSurround = null;
	/// <summary>
	/// Factor currently applied to the vignette's scale; Update divides it out before applying a
	/// new one.
	/// </summary>
	private float m_curFuelScale = 1f;
	/// <summary>
	/// Last burning object seen, so the vignette keeps following it once nothing burns.
	/// </summary>
	private GameObject m_currentFollowObject = null;
	
	/// <summary>
	/// True during the one-second control-scheme message.
	/// </summary>
	private bool m_newControl = false;
	
	public Matrix4x4 UIMatrix {
		get;
		set;
	}
	
	public Texture LeftButton;
	public Texture LeftButtonPressed;
	public Texture RightButton;
	public Texture RightButtonPressed;
	public Texture UpButton;
	public Texture UpButtonPressed;
	
	private bool m_showDirecButton = false;
	private bool m_showJumpButton = false;
	private Vector2 m_padPos;
	private Vector2 m_jumpPos;
	private bool m_isLeftPressed = false;
	private bool m_isRightPressed = false;
	private bool m_isJumpPressed = false;
	
	public Texture Thermometer;
	public Texture DrainingThermometer;
	public float tempBlipSize = 2f;
	public GameObject FireSpritePrefab;
	public List<Texture> TempLevels;
	public List<Texture> TempBulbs;
	
	/// <summary>
	/// Screen point (y measured from the bottom) at the tip of the thermometer fill; fire sprites
	/// fly toward it. OnGUI refreshes it each frame.
	/// </summary>
	private Vector3 m_currentTempScreenPos;
	
	private bool m_isShowingText = false;
	/// <summary>
	/// Only the first message is drawn; ShowingText removes one per interval.
	/// </summary>
	private List<string> m_pendingTexts;
	
	/// <summary>
	/// Priority of the running batch; only a strictly higher one can replace it.
	/// </summary>
	private Priority m_currentPriority;
	
	public Texture PauseButton;
	public Texture PauseMenu;
	public Texture SelectedTexture;
	public Texture SelectedTextureStandAlone;
	
	private enum Options {
		Resume = 0,
			Restart = 1,
			Menu = 2
	};
	private Options m_currentSelected;
	private List<Options> m_options;
	
	protected override void Awake() {
		base.Awake();
		
		// Example: a 2272×1280 screen gives scale (2, 2), so a GUI rect at (480, 70) lands at
		// (960, 140).
		UIMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width/DEFAULT_RES_WIDTH, Screen.height/DEFAULT_RES_HEIGHT, 1f));
		
		m_curFuelScale = 1f;
		if(Vignette != null) {
			Vignette.transform.localScale *= m_curFuelScale;
		}
		
		m_currentTempScreenPos = new Vector3(500f, 58f, 0f);
		m_currentTempScreenPos = UIMatrix.MultiplyPoint3x4(m_currentTempScreenPos);
		// GUI y grows downward while screen-space y grows upward, so y is flipped.
		m_currentTempScreenPos.y = Screen.height - m_currentTempScreenPos.y;
		
		m_isShowingText = false;
	}
	
	private void Update() {
		if(Vignette != null) {
			float realProportion = Mathf.Clamp(DisplayFuel, 0, FlammableManager.MAX_FUEL)/(float)FlammableManager.MAX_FUEL;
			if(BlackSurround != null) {
				if(SingletonBehavior<ScaleManager>.Instance.IsInSpace) {
					if(BlackSurround.gameObject.activeSelf)
						BlackSurround.gameObject.SetActive(false);
				}
				else {
					Color tmpColor = BlackSurround.color;
					float proportion = (float)Mathf.Clamp(DisplayTemp, 0, SingletonBehavior<TemperatureManager>.Instance.MaxTemp) / SingletonBehavior<TemperatureManager>.Instance.MaxTemp;
					// Linear fade: half of max temperature gives alpha 0.65.
					tmpColor.a = proportion * (MIN_SURROUND_ALPHA-MAX_SURROUND_ALPHA) + MAX_SURROUND_ALPHA;
					BlackSurround.color = tmpColor;
				}
			}
			// Example: half fuel gives 0.5 × 9.99 + 0.01 = 5.005.
			float newFuelScale = realProportion * (MAX_FUEL_SCALE - MIN_FUEL_SCALE) + MIN_FUEL_SCALE;
			// Changes below EPS are skipped and the scale is frozen while invincible; dividing by
			// the old factor keeps the change relative to whatever base scale the vignette had.
			if(newFuelScale > EPS && Mathf.Abs(newFuelScale - m_curFuelScale) > EPS && !SingletonBehavior<FlammableManager>.Instance.IsInvincible) {
				Vignette.transform.localScale = Vignette.transform.localScale / m_curFuelScale * newFuelScale;
				m_curFuelScale = newFuelScale;
			}
			
			List<FlammableObjectControl> onFireObjs = SingletonBehavior<FlammableManager>.Instance.GetOnFireObjects();
			// With nothing burning, follow the remembered object, keeping the vignette's own z.
			if(onFireObjs.Count == 0) {
				if(m_currentFollowObject != null) {
					Vector3 newPos = m_currentFollowObject.transform.position;
					newPos.z = Vignette.transform.position.z;
					Vignette.transform.position = newPos;
				}
			}
			else {
				float tot_x = 0, tot_y = 0;
				// Vignette moves to the average position of all burning objects; the last one in
				// the list becomes the follow target.
				foreach(FlammableObjectControl control in onFireObjs) {
					tot_x += control.transform.position.x;
					tot_y += control.transform.position.y;
					m_currentFollowObject = control.gameObject;
				}
				tot_x /= onFireObjs.Count;
				tot_y /= onFireObjs.Count;
				Vector3 newPos = Vignette.transform.position;
				newPos.x = tot_x;
				newPos.y = tot_y;
				Vignette.transform.position = newPos;
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			SingletonBehavior<PauseMenuManager>.Instance.SwitchPause(true);
		}
		
		// Up and down wrap through the options via GetNextOption; Space or Return activates the
		// highlighted one.
		if(SingletonBehavior<PauseMenuManager>.Instance.IsGamePaused) {
			if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
				m_currentSelected = GetNextOption(m_currentSelected, 1);
			else if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
				m_currentSelected = GetNextOption(m_currentSelected, -1);
			else if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
				switch (m_currentSelected) {
				case Options.Resume: Resume(); break;
				case Options.Restart: Restart(); break;
				case Options.Menu: BackToMenu(); break;
				}
			}
		}
	}
	
	/// <summary>
	/// Resetting and restarting the coroutine makes repeated calls restart the one-second window.
	/// </summary>
	public void ShowSwitchControl() {
		m_newControl = false;
		StopCoroutine("NewControlMsg");
		StartCoroutine("NewControlMsg");
	}
	private IEnumerator NewControlMsg() {
		m_newControl = true;
		yield return new WaitForSeconds(1f);
		m_newControl = false;
	}
	
	/// <summary>
	/// The pad stays visible until ShowingPadButton hides it; a negative showTime keeps it shown
	/// indefinitely.
	/// </summary>
	public void ShowPadButton(Vector2 pos, float showTime) {
		m_padPos = pos;
		m_showDirecButton = true;
		StopCoroutine("ShowingPadButton");
		StartCoroutine("ShowingPadButton", showTime);
	}
	public void SetPadButtonPress(int pressed) {
		// -1 presses left, 1 presses right, any other value releases both.
		m_isLeftPressed = pressed == -1;
		m_isRightPressed = pressed == 1;
	}
	private IEnumerator ShowingPadButton(float showTime) {
		if(showTime >= 0) {
			yield return new WaitForSeconds(showTime);
			m_showDirecButton = false;
		}
	}
	
	public void ShowJumpButton(Vector2 pos, float showTime) {
		m_jumpPos = pos;
		m_showJumpButton = true;
		StopCoroutine("ShowingJumpButton");
		StartCoroutine("ShowingJumpButton", showTime);
	}
	public void SetJumpButtonPress(bool isPressed) {
		m_isJumpPressed = isPressed;
	}
	private IEnumerator ShowingJumpButton(float showTime) {
		if(showTime >= 0) {
			yield return new WaitForSeconds(showTime);
			m_showJumpButton = false;
		}
	}
	
	/// <summary>
	/// Null or empty lists are ignored, and ids without text are skipped. If none remain,
	/// ShowingText ends almost at once.
	/// </summary>
	public void ShowText(List<int> ids, float timePerText, Priority prio = Priority.High) {
		if(ids == null || ids.Count == 0)
			return;
		// When idle, any priority is accepted; while showing, an equal priority does not
		// interrupt, and a higher one discards the remaining messages.
		if(!m_isShowingText || prio > m_currentPriority) {
			m_pendingTexts = new List<string>();
			foreach(int id in ids) {
				if(TextManager.ExistsText(id))
					m_pendingTexts.Add(TextManager.GetText(id));
			}
			m_isShowingText = true;
			m_currentPriority = prio;
			StopCoroutine("ShowingText");
			StartCoroutine("ShowingText", timePerText);
		}
	}
	private IEnumerator ShowingText(float interval) {
		// Each message stays for one interval, so three messages at 4 s take 12 s. Afterward the
		// flag clears, and a stopped SpaceManager is sent home.
		while(m_pendingTexts.Count > 0) {
			yield return new WaitForSeconds(interval);
			if(m_pendingTexts.Count > 0)
				m_pendingTexts.RemoveAt(0);
		}
		m_isShowingText = false;
		if(SingletonBehavior<SpaceManager>.Instance.HasStopped)
			SingletonBehavior<SpaceManager>.Instance.ReturnHome();
	}
	
	private void OnGUI() {
		// Touch buttons are placed in raw screen pixels; everything after this uses UIMatrix.
		GUI.matrix = Matrix4x4.identity;
		Rect pos;
		if(m_showDirecButton) {
			// Left and right buttons sit 50 px to each side of the pad point and are vertically
			// centred on it using the left button's height.
			pos = new Rect(m_padPos.x - LeftButton.width - 50, m_padPos.y - LeftButton.height/2, LeftButton.width, LeftButton.height);
			GUI.DrawTexture(pos, m_isLeftPressed ? LeftButtonPressed : LeftButton);
			pos = new Rect(m_padPos.x + 50, m_padPos.y - LeftButton.height/2, RightButton.width, RightButton.height);
			GUI.DrawTexture(pos, m_isRightPressed ? RightButtonPressed : RightButton);
		}
		if(m_showJumpButton) {
			pos = new Rect(m_jumpPos.x - UpButton.width/2, m_jumpPos.y - UpButton.height/2, UpButton.width, UpButton.height);
			GUI.DrawTexture(pos, m_isJumpPressed ? UpButtonPressed : UpButton);
		}
		
		GUI.matrix = UIMatrix;
		GUIStyle style = new GUIStyle();
		style.font = MyFont;
		style.fontSize = 60;
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.black;
		// A black copy offset by (2, 4) sits behind the white text as a drop shadow.
		pos = new Rect(482, 74, 148, 50);
		GUI.Label(pos, "$ " + DisplayScore.ToString(), style);
		style.normal.textColor = Color.white;
		pos = new Rect(480, 70, 148, 50);
		GUI.Label(pos, "$ " + DisplayScore.ToString(), style);
		
		// Keeps the thermometer centred as it scales: tempBlipSize 2 gives (340, 20), and 3 gives
		// (170, 15).
		float displayTempPosX = 340 - (tempBlipSize*170-340)/2;
		float displayTempPosY = 20 - (tempBlipSize*MAX_FUEL_SCALE-20)/2;
		if(!SingletonBehavior<ScaleManager>.Instance.IsInSpace) {
			int displayIndex = 0;
			// The texture index counts positive thresholds below the current temperature, clamped
			// to the last available bulb/level pair.
			foreach(var p in FlammableObjectControl.TempThresholds) {
				if(p.Value > 0 && p.Value < DisplayTemp) {
					displayIndex++;
				}
			}
			if(displayIndex >= Mathf.Min(TempBulbs.Count, TempLevels.Count)) {
				displayIndex = Mathf.Min(TempBulbs.Count, TempLevels.Count)-1;
			}
			Texture tempThermoBulb = TempBulbs[displayIndex];
			Texture tempThermoLevel = TempLevels[displayIndex];
			
			// The fill grows through the bulb first, then the level. Example: bulb 20 px wide,
			// level 100 px, blip 2, t = 0.5 gives width1 36 and width2 118. The full 40 px bulb is
			// drawn plus an 82 px level. Below width1, the bulb is cropped to width2 + 4 and the
			// level gets zero width.
			float preLevel = 4;
			float width1 = tempThermoBulb.width*tempBlipSize - preLevel;
			float t = (float)DisplayTemp/SingletonBehavior<TemperatureManager>.Instance.MaxTemp;
			float width2 = (width1 + tempThermoLevel.width*tempBlipSize) * Mathf.Min(t, 1);
			GUI.DrawTexture(new Rect(displayTempPosX, displayTempPosY,  width1 < width2 ? tempThermoBulb.width*tempBlipSize: width2 + preLevel, tempThermoBulb.height*tempBlipSize), tempThermoBulb);
			GUI.DrawTexture(new Rect(displayTempPosX + tempThermoBulb.width*tempBlipSize, displayTempPosY + (Thermometer.height - tempThermoLevel.height), width1 < width2 ? width2-width1 : 0, tempThermoLevel.height*tempBlipSize), tempThermoLevel);
			
			// The tip of the fill is converted to screen space for ShowFireSprite.
			m_currentTempScreenPos = new Vector3(displayTempPosX + width2 + preLevel, displayTempPosY+tempThermoBulb.height/2, 0f);
			m_currentTempScreenPos = UIMatrix.MultiplyPoint3x4(m_currentTempScreenPos);
			m_currentTempScreenPos.y = Screen.height - m_currentTempScreenPos.y;
			
			if(SingletonBehavior<FlammableManager>.Instance.IsDying) {
				GUI.DrawTexture(new Rect(displayTempPosX, displayTempPosY, DrainingThermometer.width*tempBlipSize, DrainingThermometer.height*tempBlipSize), DrainingThermometer);
			}
			else {
				GUI.DrawTexture(new Rect(displayTempPosX, displayTempPosY, Thermometer.width*tempBlipSize, Thermometer.height*tempBlipSize), Thermometer);
			}
		}
		
		if(m_newControl) {
			style.fontSize = 50;
			style.normal.textColor = Color.yellow;
			style.alignment = TextAnchor.MiddleCenter;
			pos = new Rect(468, 260, 200, 50);
			GUI.Label(pos, "Current Control Scheme: " + InputManager.TouchScheme.ToString(), style);
		}
		
		if(m_isShowingText && m_pendingTexts != null && m_pendingTexts.Count > 0) {
			style.fontSize = 48;
			style.alignment = TextAnchor.UpperCenter;
			style.wordWrap = true;
			style.richText = true;
			style.normal.textColor = Color.black;
			pos = new Rect(286, 144, 568, 640);
			GUI.Label(pos, m_pendingTexts[0], style);
			style.normal.textColor = Color.white;
			pos = new Rect(284, 140, 568, 640);
			GUI.Label(pos, m_pendingTexts[0], style);
		}
		
		if(SingletonBehavior<FlammableManager>.Instance.IsInvincible) {
			style.fontSize = 48;
			style.alignment = TextAnchor.UpperLeft;
			style.normal.textColor = Color.red;
			pos = new Rect(5, 5, DEFAULT_RES_WIDTH, DEFAULT_RES_HEIGHT);
			GUI.Label(pos, "CHEATING", style);
		}
		
		GUIStyle buttonStyle = new GUIStyle();
		buttonStyle.alignment = TextAnchor.MiddleCenter;
		if(PauseButton != null && GUI.Button(new Rect(1036, 20, 80, 80), PauseButton, buttonStyle)) {
			SingletonBehavior<PauseMenuManager>.Instance.SwitchPause(true);
		}
		
		// Pause Menu
		if(SingletonBehavior<PauseMenuManager>.Instance.IsGamePaused && PauseMenu != null) {
			GUI.DrawTexture(new Rect(568-PauseMenu.width/2, 320-PauseMenu.height/2, PauseMenu.width, PauseMenu.height), PauseMenu);
			style.fontSize = 48;
			style.alignment = TextAnchor.UpperLeft;
			style.normal.textColor = Color.white;
			Rect resumePos = new Rect(472, 265, 180, 60);
			Rect restartPos = new Rect(472, 345, 180, 60);
			Rect menuPos = new Rect(472, 425, 180, 60);
			// Taps with more than one finger down are ignored.
			if(GUI.Button(resumePos, "resume", style) && Input.touchCount <= 1) {
				Resume();
			}
			if(GUI.Button(restartPos, "restart", style) && Input.touchCount <= 1) {
				Restart();
			}
			if(GUI.Button(menuPos, "menu", style) && Input.touchCount <= 1) {
				BackToMenu();
			}
			
			// The mouse point is flipped into GUI space, then mapped through the inverse of
			// UIMatrix into layout space, so hovering highlights an option.
			Vector2 mPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); 
			mPos = Matrix4x4.Inverse(UIMatrix) * mPos;
			if(resumePos.Contains(mPos)) {
				m_currentSelected = Options.Resume;
			}
			else if(restartPos.Contains(mPos)) {
				m_currentSelected = Options.Restart;
			}
			else if(menuPos.Contains(mPos)) {
				m_currentSelected = Options.Menu;
			}
			
			// The marker's y is 256 + index × 80 + 18, matching the 80 px button spacing; for
			// Restart, y = 354. Height is 24 and width keeps the texture's aspect.
			Rect selectedRect = new Rect(448, 256+((int)m_currentSelected)*80+restartPos.height*0.3f, restartPos.height/SelectedTextureStandAlone.height*SelectedTextureStandAlone.width*0.4f, restartPos.height*0.4f);
			GUI.DrawTexture(selectedRect, SelectedTextureStandAlone);
		}
	}
	
	private void Resume() {
		SingletonBehavior<PauseMenuManager>.Instance.SwitchPause(true);
	}
	
	/// <summary>
	/// Unpauses, saves the score, counts a death and reloads the main scene; BackToMenu does the
	/// same but opens the opening scene.
	/// </summary>
	private void Restart() {
		SingletonBehavior<PauseMenuManager>.Instance.SwitchPause(false);
		
		SingletonBehavior<ScoreManager>.Instance.SaveScore();
		TextManager.CurrentDeathTimes++;
		SingletonBehavior<SceneManager>.Instance.ChangeScene(SceneManager.MAIN_SCENE, true, false);
	}
	
	private void BackToMenu() {
		SingletonBehavior<PauseMenuManager>.Instance.SwitchPause(false);
		
		SingletonBehavior<ScoreManager>.Instance.SaveScore();
		TextManager.CurrentDeathTimes++;
		SingletonBehavior<SceneManager>.Instance.ChangeScene(SceneManager.OPEN_SCENE, true, false);
	}
	
	/// <summary>
	/// The sprite is parented under this object and aimed at the current thermometer tip.
	/// </summary>
	public void ShowFireSprite(Vector3 fromPos) {
		var fireSprite = Instantiate(FireSpritePrefab, fromPos, Quaternion.identity) as GameObject;
		fireSprite.transform.parent = transform;
		
		var fireSpriteControl = fireSprite.GetComponent<FireSpriteControl>();
		if(fireSpriteControl != null) {
			fireSpriteControl.TargetPos = m_currentTempScreenPos;
		}
	}
	
	/// <summary>
	/// The option list is built lazily. Adding Count keeps the index non-negative: Resume with step
	/// -1 gives (0 - 1 + 3) % 3 = 2, which is Menu.
	/// </summary>
	private Options GetNextOption(Options option, int step) {
		if(m_options == null || m_options.Count == 0)
			m_options = Utility.GetEnumValues<Options>();
		int index = m_options.IndexOf(option);
		index = (index+step + m_options.Count) % m_options.Count;
		return m_options[index];
	}
}
