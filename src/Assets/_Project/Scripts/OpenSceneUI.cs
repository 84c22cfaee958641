/*
 * Runs a keyboard-and-mouse title menu with four pages: main, options, credits and reset
 * confirmation, switched through m_currentPage. Update reads keys for the current page and moves
 * or activates the highlighted row. OnGUI redraws that page each GUI pass, handles clicks, and
 * moves the same highlight to whichever row the mouse hovers, so both inputs share
 * m_currentMenuSelect, m_currentOptionsSelect and m_isResetting. Music and sound flags are loaded
 * from PlayerPrefs in Awake and written back on each toggle or reset. Layout uses fixed design
 * coordinates scaled to the screen by m_matrix, which Start builds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OpenSceneUI : MonoBehaviour
{
	/// <summary>
	/// Declaration order matters: GetNextMenuOption cycles in this order, and the highlight arrow
	/// is placed at 70 times the value, matching the 70-unit row spacing in ShowMainPage.
	/// </summary>
	enum MenuOptions
	{
		Play,
		Options,
		Exit,
	}
	public Font MyFont;
	private GUIStyle m_textStyle;
	public Texture OpenSceneBG;
	public Texture OptionButton;
	public Texture LeaderboardButton;

	/// <summary>
	/// Filled lazily by GetNextMenuOption the first time it is needed.
	/// </summary>
	private List<MenuOptions> m_menuOptions;
	/// <summary>
	/// Starts as Play, the enum's zero value, so the first row is highlighted on load.
	/// </summary>
	private MenuOptions m_currentMenuSelect;
	
	/// <summary>
	/// Same ordering rule as MenuOptions: the values index the option rows spaced 70 apart from y
	/// 220, and GetNextOption cycles in this order.
	/// </summary>
	enum Options
	{
		Music,
		Sound,
		Credits,
		ResetData,
		Back,
	}
	public Texture OptionBG;
	public Texture BackButton;
	public Texture CreditsButton;
	public Texture SelectedTexture;
	public Texture SelectedTextureStandAlone;

	private List<Options> m_options;
	private Options m_currentOptionsSelect;
	
	public Texture Credits;
	
	public Texture ResetBG;
	/// <summary>
	/// True when "yes" is highlighted on the reset page; every way into that page clears it, so the
	/// confirmation opens on "no".
	/// </summary>
	private bool m_isResetting = false;
	
	public Texture Black;
	
	/// <summary>
	/// Read only by ShowOptionsPhone, where it adds the d-pad and swipe rows.
	/// </summary>
	public bool EnableChangeControl = false;
	
	// a matrix transform to allow to position GUI regardless of window size
	private Matrix4x4 m_matrix;

	// handling page transitions
	enum PageType
	{
		MainMenu,
		Options,
		Credits,
		Reset
	}
	private PageType m_currentPage = PageType.MainMenu;
	
	public float test_x = 0.24f;
	public float test_y = 0.5f;
	
	/// <summary>
	/// A stored value above zero means on. A missing key defaults to on and is written as 1, so
	/// later launches find the key.
	/// </summary>
	void Awake()
	{
		if (PlayerPrefs.HasKey("BGMEnabled"))
		{
			AudioManager.IsBGMEnabled = (PlayerPrefs.GetInt("BGMEnabled") > 0);
		}
		else
		{
			AudioManager.IsBGMEnabled = true;
			PlayerPrefs.SetInt("BGMEnabled", 1);
		}	
		
		if (PlayerPrefs.HasKey("SFXEnabled"))
		{
			AudioManager.IsSFXEnabled = (PlayerPrefs.GetInt("SFXEnabled") > 0);
		}
		else
		{
			AudioManager.IsSFXEnabled = true;
			PlayerPrefs.SetInt("SFXEnabled", 1);
		}
	}
	
	void Start()
	{
		// Scale is screen size over the design resolution, so with a screen twice the design width
		// a rect at x 508 draws at x 1016. It is built once, so it reflects the screen size at
		// startup.
		m_matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / UIManager.DEFAULT_RES_WIDTH, Screen.height / UIManager.DEFAULT_RES_HEIGHT, 1f));
	}
	
	void Update()
	{
		// Each branch is an else-if chain, so only the first matching key acts in a frame.
		switch(m_currentPage)
		{
		case PageType.MainMenu:
			if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) // next option
			{
				m_currentMenuSelect = GetNextMenuOption(m_currentMenuSelect, 1);
			}
			else if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) // previous option
			{
				m_currentMenuSelect = GetNextMenuOption(m_currentMenuSelect, -1);
			}
			else if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
			{
				// Any selection other than Play or Options is Exit, which quits.
				if (m_currentMenuSelect == MenuOptions.Play)
				{
					Play();
				}
				else if (m_currentMenuSelect == MenuOptions.Options)
				{
					// Entering Options always highlights its first row.
					m_currentOptionsSelect = Options.Music;
					m_currentPage = PageType.Options;
				}
				else
				{
					Application.Quit();
				}
			}
			break;
		case PageType.Options:
			if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) // next option
			{
				m_currentOptionsSelect = GetNextOption(m_currentOptionsSelect, 1);
			}
			else if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) // previous option
			{
				m_currentOptionsSelect = GetNextOption(m_currentOptionsSelect, -1);
			}
			else if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
			{
				switch(m_currentOptionsSelect)
				{
				case Options.Music:
					ToggleBGM();
					break;
				case Options.Sound:
					ToggleSFX();
					break;
				case Options.Credits:
					m_currentPage = PageType.Credits;
				break;
				case Options.ResetData:
					// Confirmation opens with "no" selected, so pressing Return at once does not
					// wipe data.
					m_isResetting = false;
					m_currentPage = PageType.Reset;
					break;
				case Options.Back:
					// Coming back to the main page puts the highlight on Play again.
					m_currentMenuSelect = MenuOptions.Play;
					m_currentPage = PageType.MainMenu;
					break;
				default:
					break;
				}
			}
			else if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape behaves like the Back row.
				m_currentMenuSelect = MenuOptions.Play;
				m_currentPage = PageType.MainMenu;
			}
			break;
		case PageType.Credits:
			// Any key leaves credits, going back to Options rather than the main page.
			if (Input.anyKeyDown)
			{
				m_currentPage = PageType.Options;
			}
			break;
		case PageType.Reset:
			// The reset page has only two choices, so left or right just flips between them.
			if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D)) // toggle option
			{
				m_isResetting = !m_isResetting;
			}
			else if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
			{
				if (m_isResetting)
				{
					ResetData();
				}
				else
				{
					BackToOptions();
				}
			}
			break;
		}
	}

	void OnGUI()
	{
		// Rebuilt on every GUI pass before the page draws, because ShowOptionsStandAlone copies
		// this style.
		m_textStyle = new GUIStyle();
		m_textStyle.font = MyFont;
		m_textStyle.fontSize = 48;
		m_textStyle.alignment = TextAnchor.MiddleCenter;
		m_textStyle.normal.textColor = Color.white;
		
		switch(m_currentPage)
		{
		case PageType.MainMenu:
			ShowMainPage();
			break;
		case PageType.Options:
			ShowOptionsStandAlone();
			break;
		case PageType.Credits:
			ShowCredits();
			break;
		case PageType.Reset:
			ShowReset();
			break;
		}
	}
	
	void ShowMainPage()
	{
		// The background is drawn with the identity matrix so it covers the real screen. The
		// scaled matrix is restored afterwards so the buttons below use design coordinates.
		GUI.matrix = Matrix4x4.identity;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), OpenSceneBG);
		GUI.matrix = m_matrix;

		GUIStyle style = new GUIStyle();
		style.alignment = TextAnchor.MiddleLeft;
		style.font = MyFont;
		style.fontSize = 48;
		style.normal.textColor = Color.white;
		
		// Rows are spaced 70 apart, the same step the arrow uses.
		Rect playRect = new Rect(508f, 405, 180f, 60f);
		Rect optionRect = new Rect(508f, 475, 180f, 60f);
		Rect quitRect = new Rect(508f, 545, 180f, 60f);
		
		if (GUI.Button(playRect, "play", style))
		{
			Play();
		}
		if (GUI.Button(optionRect, "options", style))
		{
			m_currentOptionsSelect = Options.Music;
			m_currentPage = PageType.Options;
		}
		if (GUI.Button(quitRect, "quit", style))
		{
			Application.Quit();
		}
		
		// Input.mousePosition has its origin at the bottom left and GUI at the top left, so y is
		// flipped. The inverse matrix then maps pixels to design space, so at scale 2 a mouse x of
		// 1016 becomes 508 and Contains compares like with like.
		Vector2 inputPosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		inputPosition = Matrix4x4.Inverse(m_matrix) * inputPosition;
		if (playRect.Contains(inputPosition)) 
		{
			m_currentMenuSelect = MenuOptions.Play;
		}
		else if (optionRect.Contains(inputPosition))
		{
			m_currentMenuSelect = MenuOptions.Options;
		}
		else if (quitRect.Contains(inputPosition))
		{
			m_currentMenuSelect = MenuOptions.Exit;
		}
		
		// The arrow sits 40 left of the rows, at the selected row's top plus a quarter of its
		// height, with half the row height and the texture's aspect ratio. For Options (1): y =
		// 405 + 70 + 15 = 490, height 30.
		Rect arrowPosRect = new Rect(	playRect.x - 40f, 
		                            	playRect.y + 70f * (int)m_currentMenuSelect + playRect.height * 0.25f, 
		                            	playRect.height / SelectedTextureStandAlone.height * SelectedTextureStandAlone.width * 0.5f, 
		                             	playRect.height * 0.5f);
		GUI.DrawTexture(arrowPosRect, SelectedTextureStandAlone);
	}
	
	void ShowOptionsStandAlone()
	{
		GUI.matrix = Matrix4x4.identity;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), OptionBG);
		GUI.matrix = m_matrix;

		// Takes the 48-point white font set in OnGUI and left-aligns it.
		GUIStyle style = new GUIStyle(m_textStyle);
		style.alignment = TextAnchor.MiddleLeft;

		Rect musicRect = new Rect(428f, 220f, 230f, 60f);
		Rect soundRect = new Rect(428f, 290f, 230f, 60f);
		Rect creditsRect = new Rect(428f, 360f, 230f, 60f);
		Rect resetRect = new Rect(428f, 430f, 230f, 60f);
		Rect backRect = new Rect(428f, 500f, 230f, 60f);
		

		// The label shows the current state and flips it when clicked.
		if (GUI.Button(musicRect, "music: " + (AudioManager.IsBGMEnabled ? "on" : "off"), style))
		{
			ToggleBGM();
		}
		if (GUI.Button(soundRect, "sound: " + (AudioManager.IsSFXEnabled ? "on" : "off"), style))
		{
			ToggleSFX();
		}
		if (GUI.Button(creditsRect, "credits", style))
		{
			m_currentPage = PageType.Credits;
		}
		if (GUI.Button(resetRect, "reset data", style))
		{
			m_isResetting = false;
			m_currentPage = PageType.Reset;
		}
		if (GUI.Button(backRect, "back", style))
		{
			m_currentMenuSelect = MenuOptions.Play;
			m_currentPage = PageType.MainMenu;
		}
		
		Vector2 inputPosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		inputPosition = Matrix4x4.Inverse(m_matrix) * inputPosition;
		if (musicRect.Contains(inputPosition)) 
		{
			m_currentOptionsSelect = Options.Music;
		}
		else if (soundRect.Contains(inputPosition))
		{
			m_currentOptionsSelect = Options.Sound;
		}
		else if (creditsRect.Contains(inputPosition))
		{
			m_currentOptionsSelect = Options.Credits;
		}
		else if (resetRect.Contains(inputPosition))
		{
			m_currentOptionsSelect = Options.ResetData;
		}
		else if (backRect.Contains(inputPosition))
		{
			m_currentOptionsSelect = Options.Back;
		}

		// Same arrow placement as the main page; for ResetData (3), y = 220 + 210 + 15 = 445.
		Rect arrowPosRect = new Rect(	musicRect.x - 40f, 
		                             	musicRect.y + 70f * (int)m_currentOptionsSelect + musicRect.height * 0.25f, 
		                             	musicRect.height / SelectedTextureStandAlone.height * SelectedTextureStandAlone.width * 0.5f, 
		                             	musicRect.height * 0.5f);
		GUI.DrawTexture(arrowPosRect, SelectedTextureStandAlone);
	}
	
	void ShowOptionsPhone()
	{
		GUI.matrix = Matrix4x4.identity;
		
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), OptionBG);
		
		GUI.matrix = m_matrix;

		GUIStyle style = new GUIStyle(m_textStyle);
		style.alignment = TextAnchor.MiddleCenter;
		
		GUIStyle buttonStyle = new GUIStyle();
		buttonStyle.alignment = TextAnchor.MiddleCenter;
		
		// back button
		if (BackButton != null)
		{
			Rect backRect = new Rect(30f, 510f, 100f, 100f);
			if (GUI.Button(backRect, BackButton, buttonStyle))
			{
				m_currentPage = PageType.MainMenu;
			}
		}
		// credits button
		if (CreditsButton != null)
		{
			Rect creditsRect = new Rect(1006f, 510f, 100f, 100f);
			if (GUI.Button(creditsRect, CreditsButton, buttonStyle))
			{
				m_currentPage = PageType.Credits;
			}
		}
				
		// Highlights for enabled settings are drawn before the text buttons at the same rects, so
		// they appear beneath the labels.
		if (SelectedTexture != null)
		{
			if (AudioManager.IsBGMEnabled)
			{
				Rect musicButton = new Rect(272.64f, 220, 180f, 80f);
				GUI.DrawTexture(musicButton, SelectedTexture);
			}
			
			if (AudioManager.IsSFXEnabled)
			{
				Rect sfxButton = new Rect(272.64f, 310, 180f, 80f);
				GUI.DrawTexture(sfxButton, SelectedTexture);
			}
			
			if (EnableChangeControl && InputManager.TouchScheme == InputManager.TouchScreenScheme.BinaryPad)
			{
				Rect dpadRect = new Rect(272.64f, 402, 180f, 80f);
				GUI.DrawTexture(dpadRect, SelectedTexture);
			}

			if (EnableChangeControl && InputManager.TouchScheme == InputManager.TouchScreenScheme.SwipeDrag)
			{
				Rect swipeRect = new Rect(482.64f, 402, 180f, 80f);
				GUI.DrawTexture(swipeRect, SelectedTexture);
			}
		}
		
		Rect musicRect = new Rect(272.64f, 220, 180f, 80f);
		if (GUI.Button(musicRect, "music", style))
		{
			// A click only toggles when at most one finger is touching.
			if (Input.touchCount <= 1)
			{
				ToggleBGM();
			}
		}
		Rect soundRect = new Rect(272.64f, 310, 180f, 80f);
		if (GUI.Button(soundRect, "sound", style))
		{
			if (Input.touchCount <= 1)
			{
				ToggleSFX();
			}
		}
		if (EnableChangeControl)
		{
			Rect dpadRect = new Rect(272.64f, 402, 180f, 80f);
			if (GUI.Button(dpadRect, "d-pad", style))
			{
			}
			Rect swipeRect = new Rect(482.64f, 402, 180f, 80f);
			if (GUI.Button(swipeRect, "swipe", style))
			{
			}
		}
		
		Rect resetRect = new Rect(871f, 20, 240f, 80f);
		if (GUI.Button(resetRect, "reset data", style))
		{
			m_isResetting = false;
			m_currentPage = PageType.Reset;
		}
	}
	
	void ShowCredits()
	{
		// Full-screen image only; credits are left only through Update's any-key check.
		GUI.matrix = Matrix4x4.identity;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Credits);
	}
	
	void ShowReset()
	{
		GUI.matrix = Matrix4x4.identity;
		
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), ResetBG);
		
		GUI.matrix = m_matrix;
		
		// The buttons below have no text and a blank style, so only ResetBG shows what these
		// regions mean.
		Rect yesRect = new Rect(268f, 390f, 180f, 80f);
		Rect noRect = new Rect(632f, 390f, 180f, 80f);
		
		if (GUI.Button(yesRect, string.Empty, new GUIStyle()))
		{
			ResetData();
		}
		if (GUI.Button(noRect, string.Empty, new GUIStyle()))
		{
			BackToOptions();
		}
		
		Vector2 inputPosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		inputPosition = Matrix4x4.Inverse(m_matrix) * inputPosition;
		if (yesRect.Contains(inputPosition)) 
		{
			m_isResetting = true;
		}
		else if (noRect.Contains(inputPosition))
		{
			m_isResetting = false;
		}

		// For yes: 568 - 300 - 30 = 238, 30 left of yesRect at 268. For no: 568 + 64 - 30 = 602,
		// 30 left of noRect at 632. Y is 390 + 24 = 414 with height 32, centering it in the
		// 80-high rect.
		Rect arrowPosRect = new Rect(568f + (m_isResetting ? -300f : 64f) - 30f,
		                             390f + noRect.height * 0.3f,
		                             noRect.height / SelectedTextureStandAlone.height * SelectedTextureStandAlone.width * 0.4f, 
		                             noRect.height * 0.4f);
		GUI.DrawTexture(arrowPosRect, SelectedTextureStandAlone);
	}
	
	void Play()
	{
		// Goes straight to MAIN_SCENE only when the loader exists and reports DoneLoading;
		// otherwise it uses the ChangeScene overload without a scene name.
		if (SingletonBehavior<AssetsLoader>.Instance != null && SingletonBehavior<AssetsLoader>.Instance.DoneLoading)
		{
			SingletonBehavior<SceneManager>.Instance.ChangeScene(SceneManager.MAIN_SCENE, true, false);
		}
		else
		{
			SingletonBehavior<SceneManager>.Instance.ChangeScene(true, false);
		}
	}
	
	void ResetData()
	{
		// Both audio flags go back to on in memory and in PlayerPrefs. The touch scheme is reset
		// in memory only, the return count and high score keys are zeroed, and the menu lands back
		// on Options.
		AudioManager.IsBGMEnabled = true;
		PlayerPrefs.SetInt("BGMEnabled", 1);
		AudioManager.IsSFXEnabled = true;
		PlayerPrefs.SetInt("SFXEnabled", 1);
		InputManager.TouchScheme = InputManager.TouchScreenScheme.BinaryPad;
		PlayerPrefs.SetInt(TextManager.RETURN_CNT, 0);
		PlayerPrefs.SetInt(ScoreManager.HIGHEST_SCORE, 0);
		m_currentPage = PageType.Options;
	}
	
	void BackToOptions()
	{
		m_currentPage = PageType.Options;
	}
	
	void ToggleBGM()
	{
		// Flips the flag, then persists 1 or 0, which Awake reads back with its greater-than-zero
		// test.
		AudioManager.IsBGMEnabled = !AudioManager.IsBGMEnabled;
		PlayerPrefs.SetInt("BGMEnabled", AudioManager.IsBGMEnabled ? 1 : 0);
	}
	
	void ToggleSFX()
	{
		AudioManager.IsSFXEnabled = !AudioManager.IsSFXEnabled;
		PlayerPrefs.SetInt("SFXEnabled", AudioManager.IsSFXEnabled ? 1 : 0);
	}
	
	MenuOptions GetNextMenuOption(MenuOptions option, int step)
	{
		// Refills the cache when it is null or empty.
		if (m_menuOptions == null || m_menuOptions.Count == 0)
		{
			m_menuOptions = Utility.GetEnumValues<MenuOptions>();
		}
		
		int index = m_menuOptions.IndexOf(option);
		
		// Adding Count before the modulo wraps both ways: from Play (0) with step -1, (0 - 1 + 3)
		// % 3 = 2 gives Exit. Step must not be below -Count, or the index goes negative.
		index = (index + step + m_menuOptions.Count) % m_menuOptions.Count;
		
		return m_menuOptions[index];
	}
	
	Options GetNextOption(Options option, int step)
	{
		if (m_options == null || m_options.Count == 0)
		{
			m_options = Utility.GetEnumValues<Options>();
		}
		
		int index = m_options.IndexOf(option);
		
		// Same wrap: from Back (4) with step 1, (4 + 1 + 5) % 5 = 0 gives Music.
		index = (index + step + m_options.Count) % m_options.Count;
		
		return m_options[index];
	}
}
