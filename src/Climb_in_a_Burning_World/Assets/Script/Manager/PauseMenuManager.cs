/*
 * Pausing sets Time.timeScale to 0 and unpausing sets it to 1. The BGM is paused or resumed only
 * when the change comes through SwitchPause with changeBGM true.
 */
using UnityEngine;

public class PauseMenuManager : SingletonBehavior<PauseMenuManager>
{
    // Game Pause Property:
    private bool m_isGamePaused = false;
    /// <summary>
    /// Set by SwitchPause and cleared by the next pause change, so it affects the BGM for one
    /// toggle only.
    /// </summary>
    private bool isSwitchingBGM = false;
    public bool IsGamePaused
    {
        get { return m_isGamePaused; }
        set
        {
            if (value)
            {
                if (isSwitchingBGM)
                {
                    SingletonBehavior<AudioManager>.Instance.PauseBGM(true);
                    isSwitchingBGM = false;
                }
                Time.timeScale = 0f;
            }
            else
            {
                if (isSwitchingBGM)
                {
                    SingletonBehavior<AudioManager>.Instance.PauseBGM(false);
                    isSwitchingBGM = false;
                }
                Time.timeScale = 1f;
            }
            m_isGamePaused = value;
        }
    }

    #region Game Switch Methods
    [ContextMenu("Pause Game")]
    public void PauseGame()
    {
        // Pause the game
        IsGamePaused = true;
    }

    [ContextMenu("Unpause Game")]
    public void UnpauseGame()
    {
        // Unpause the game
        IsGamePaused = false;
    }

    public void SwitchPause(bool changeBGM = true)
    {
        isSwitchingBGM = changeBGM;
        IsGamePaused = !IsGamePaused;
    }

    #endregion

    #region Base MonoBehaviour Method

    /// <summary>
    /// Unpausing on destroy keeps timeScale from staying at 0 once this manager is gone.
    /// </summary>
    private void OnDestroy()
    {
        UnpauseGame();
    }

    #endregion
}
