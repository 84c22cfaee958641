/*
 * Shows the loading screen. Awake makes sure an AssetsLoader exists. Update latches m_doneLoading
 * once the loader reports done, then changes scene on any key. OnGUI draws the background with a
 * status line that switches from loading text to a continue prompt.
 */
using UnityEngine;

public class LoadingSceneUI : MonoBehaviour 
{
    public Font MyFont;
    public Texture LoadingSceneBGM;
    public Texture LoadingSceneBGPC;

	// Use this for initialization
    void Awake()
    {
        // Creates the loader on a new GameObject only when no instance exists, so revisiting this
        // scene does not add a second one.
        if (SingletonBehavior<AssetsLoader>.Instance == null)
        {
            GameObject manager = new GameObject("AssetsLoader");
            manager.AddComponent<AssetsLoader>();
        }
        m_doneLoading = false;
    }

    
    
	void Start () 
    {
        // GUI matrix
        m_matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
            new Vector3(Screen.width / UIManager.DEFAULT_RES_WIDTH, Screen.height / UIManager.DEFAULT_RES_HEIGHT, 1));
	}
	
    private bool m_doneLoading;
    private Matrix4x4 m_matrix;

	// Update is called once per frame
	void Update () 
    {
        if (SingletonBehavior<AssetsLoader>.Instance != null &&
            SingletonBehavior<AssetsLoader>.Instance.DoneLoading &&
            !m_doneLoading)
        {
            // Latched, so the flag stays true even if the loader instance later becomes null.
            m_doneLoading = true;
        }
        if (m_doneLoading && Input.anyKeyDown)
        {
            SingletonBehavior<SceneManager>.Instance.ChangeScene(false, false);
        }
	}

    #region Scene-related Method

    void OnGUI()
    {
        GUI.matrix = Matrix4x4.identity;
        // Drawn with the identity matrix to fill the actual screen; the label that follows uses
        // the scaled design-resolution matrix.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), LoadingSceneBGPC);

        GUI.matrix = m_matrix;

        GUIStyle style = new GUIStyle();
        style.font = MyFont;
        style.fontSize = 40;
        style.alignment = TextAnchor.UpperCenter;
        style.normal.textColor = Color.white;
        Rect labelRect = new Rect(UIManager.DEFAULT_RES_WIDTH / 4, 70, UIManager.DEFAULT_RES_WIDTH / 2, 100);
        if (!m_doneLoading)
        {
            GUI.Label(labelRect, "lighting the fire...", style);
        }
        else
        {
            GUI.Label(labelRect, "press any key to continue", style);
        }
    }

    #endregion
}
