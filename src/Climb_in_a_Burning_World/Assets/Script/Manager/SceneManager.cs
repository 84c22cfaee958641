/*
 * Moves between scenes along a fixed map, either loading at once or after a fade. With a
 * transition, ChangeScene records the target and sets m_isChanging. Update then raises alpha each
 * frame, passes it to a child DrawTextureWithOpacity, and loads the scene once alpha reaches 1.5.
 * Calls made while a change is pending are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneManager : SingletonBehavior<SceneManager>
{
	public const string OPEN_SCENE = "OpenScene";
	public const string LOAD_SCENE = "LoadingScene";
	public const string END_SCENE = "EndScene";
	public const string MAIN_SCENE = "MainScene";

    #region Private Field
    private DrawTextureWithOpacity m_transitionDrawer = null;
    private bool m_isChanging = false;
    private float m_alpha = 0;
    /// <summary>
    /// Added per frame, not scaled by time: from 0 it takes 38 frames to pass 1.5, and the fade
    /// keeps running even while timeScale is 0.
    /// </summary>
    private float m_delta = 0.04f;
    private string m_nextSceneName = "";

    private Dictionary<string, string> m_sceneLinks = new Dictionary<string, string>();
    #endregion

    #region Public Field
    public Texture SubstituteTransition;
    #endregion

    #region Constructor
    public SceneManager()
        :base()
    {
        m_sceneLinks.Add(OPEN_SCENE, LOAD_SCENE);
        m_sceneLinks.Add(LOAD_SCENE, MAIN_SCENE);
        m_sceneLinks.Add(MAIN_SCENE, END_SCENE);
        // The end scene leads back to the main scene, so Main and End alternate.
        m_sceneLinks.Add(END_SCENE, MAIN_SCENE);
    }
    #endregion

    #region Base MonoBehaviour Method
    protected override void Awake()
    {
        base.Awake();
        m_isChanging = false;
    }

    void Update()
    {
        if (m_isChanging)
        {
            m_alpha += m_delta;
            if (m_alpha >= 1.5f)
            {
                m_isChanging = false;
                // Alpha is still passed to the drawer in this frame; from the next frame the
                // not-changing branch resets it to 0.
                Application.LoadLevel(m_nextSceneName);
            }
            if (m_transitionDrawer == null)
            {
                m_transitionDrawer = GetComponentInChildren<DrawTextureWithOpacity>();
            }
            if (m_transitionDrawer != null)
            {
                m_transitionDrawer.Alpha = m_alpha;
            }
        }
        else
        {
            if (m_transitionDrawer != null)
            {
                m_transitionDrawer.Alpha = 0f;
            }
        }
    }

    #endregion

    #region Base Method
    [ContextMenu("Change Scene")]
    public void ChangeScene(bool useTransition = true, bool useSubstituteTransition = false)
    {
        if (m_isChanging)
        {
            return;
        }

        string currentLevel = Application.loadedLevelName;
        // The current scene name must be a key in m_sceneLinks, or the Dictionary indexer throws
        // KeyNotFoundException.
        ChangeScene(m_sceneLinks[currentLevel], useTransition, useSubstituteTransition);
    }

    public void ChangeScene(string name, bool useTransition = true, bool useSubstituteTransition = false)
    {
        if (m_isChanging)
        {
            return;
        }
        if (!useTransition)
        {
            // Loads at once without touching m_isChanging, so no fade is drawn.
            Application.LoadLevel(name);
        }
        else
        {
            // Set for animation, Update for transition animation and next level
            m_isChanging = true;
            m_nextSceneName = name;
            m_alpha = 0;
            // The drawer's texture is swapped only when the substitute is requested and assigned;
            // otherwise the drawer keeps its current texture.
            if (useSubstituteTransition && SubstituteTransition != null)
            {
                if (m_transitionDrawer == null)
                {
                    m_transitionDrawer = GetComponentInChildren<DrawTextureWithOpacity>();
                }
                if (m_transitionDrawer != null)
                {
                    m_transitionDrawer.DrawTexture = SubstituteTransition;
                }
            }
        }
    }

    #endregion
}
