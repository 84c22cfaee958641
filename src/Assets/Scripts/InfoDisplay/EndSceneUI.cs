/*
 * Shows the end screen. Start reads the current and best scores from PlayerPrefs and builds a GUI
 * matrix that scales the design resolution to the screen. OnGUI draws the background and the score
 * labels. Update returns to the opening scene on Escape and changes scene on any other key.
 */
using UnityEngine;

public class EndSceneUI : MonoBehaviour 
{
    public Texture EndSceneBG;
    public Font MyFont;

    private Matrix4x4 m_matrix;
    private int m_myScore;
    private int m_highScore;

    // Use this for initialization
    void Start () 
    {
        // GUI matrix
        m_matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
            new Vector3(Screen.width / UIManager.DEFAULT_RES_WIDTH, Screen.height / UIManager.DEFAULT_RES_HEIGHT, 1));

        // PlayerPrefs.GetInt gives 0 for a missing key, so an unset score shows as $ 0.
        m_myScore = PlayerPrefs.GetInt(ScoreManager.CURRENT_SCORE);
        m_highScore = PlayerPrefs.GetInt(ScoreManager.HIGHEST_SCORE);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SingletonBehavior<SceneManager>.Instance.ChangeScene(SceneManager.OPEN_SCENE, true, false);
        }
        else if (Input.anyKeyDown)
        {
            // Escape is handled first, so it never also takes this path.
            SingletonBehavior<SceneManager>.Instance.ChangeScene(true, false);
        }
    }

    #region Scene-related Method

    void OnGUI()
    {
        // The background uses the identity matrix so it covers the real screen pixels; the labels
        // drawn after the switch use design-resolution units.
        GUI.matrix = Matrix4x4.identity;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height),
            EndSceneBG);

        GUI.matrix = m_matrix;

        GUIStyle style = new GUIStyle();
        style.font = MyFont;
        style.fontSize = 64;
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.yellow;
        Rect labelRect = new Rect(UIManager.DEFAULT_RES_WIDTH / 4, 80, UIManager.DEFAULT_RES_WIDTH / 2, 320);
        GUI.Label(labelRect, "total damage: $ " + m_myScore.ToString(), style);
        // highest score
        if (m_highScore > m_myScore)
        {
            // The best-score label stays yellow when the current score ties or beats it, and turns
            // white otherwise.
            style.normal.textColor = Color.white;
        }
        labelRect.y = 160;
        style.fontSize = 54;
        GUI.Label(labelRect, "all time best: $ " + m_highScore.ToString(), style);

        // hint
        GUIStyle smallStyle = new GUIStyle(style);
        smallStyle.fontSize = 48;
        smallStyle.normal.textColor = Color.white;
        Rect hintRect = new Rect(UIManager.DEFAULT_RES_WIDTH / 5, 448, UIManager.DEFAULT_RES_WIDTH * 3 / 5, 128);
        GUI.Label(hintRect, "press any key to rekindle", smallStyle);
    }

    #endregion
}
