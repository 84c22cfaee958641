/*
 * Fades a foreground wall sprite in and out. A caller passes a position to IsInbound, which sets a
 * target alpha of 0 when the position is inside the wall's padded bounds and 1 otherwise. Update
 * then eases the sprite's alpha toward that target each frame. The wall registers with
 * ForeWallManager on enable and unregisters on disable, and it switches itself off once the world
 * scale rises above SCALE1.
 */
using UnityEngine;

public class ForeWallControl : MonoBehaviour
{
    public const float MARGIN_X = 2.5f;
    public const float ALPHA_CHANGE_SPEED = 8f;

    // Components
    private SpriteRenderer m_spriteRenderer = null;

    // Parameters
    private Rect m_bound;
    private float m_currentAlpha = 0f;
    private float m_targetAlpha = 0f;
    public float Width = -1f;

    
    #region Innate Method (Awake/Update)

    // Use this for initialization
    void Awake()
    {
        // The bounds are captured once here in world space, so m_bound does not follow the wall if
        // it moves later. With center x 10 and extent 3, the rect runs from 4.5 to 15.5, padding
        // 2.5 on each side.
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        // Bound of sprite
        m_bound = new Rect(m_spriteRenderer.bounds.center.x - m_spriteRenderer.bounds.extents.x - MARGIN_X,
                           m_spriteRenderer.bounds.center.y - m_spriteRenderer.bounds.extents.y,
                           m_spriteRenderer.bounds.extents.x * 2f + 5f,
                           m_spriteRenderer.bounds.extents.y * 2f);
        Width = m_spriteRenderer.bounds.extents.x * 2f;
    }

    void OnEnable()
    {
        if (SingletonBehavior<ForeWallManager>.Instance != null)
        {
            SingletonBehavior<ForeWallManager>.Instance.UpdateForeWall(this, true);
        }
    }

    void OnDisable()
    {
        if (SingletonBehavior<ForeWallManager>.Instance != null)
        {
            SingletonBehavior<ForeWallManager>.Instance.UpdateForeWall(this, false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }
        if (m_spriteRenderer == null)
        {
            return;
        }

        if (SingletonBehavior<ScaleManager>.Instance != null &&
            SingletonBehavior<ScaleManager>.Instance.CurrentScale > WorldScales.SCALE1)
        {
            // macro or whatever scale, hide me
            gameObject.SetActive(false);
            // Deactivating here triggers OnDisable, so the manager is told the wall is gone.
            return;
        }

        Color alpha = m_spriteRenderer.color;
        // Alpha starts at 0. With t = deltaTime × 8, about 0.13 per frame at 60 fps, the alpha
        // covers that fraction of the remaining gap each frame.
        m_currentAlpha = Mathf.Lerp(m_currentAlpha, m_targetAlpha, Time.deltaTime * ALPHA_CHANGE_SPEED);
        alpha.a = Mathf.Clamp(m_currentAlpha, 0f, 1f);
        m_spriteRenderer.color = alpha;
    }

    #endregion

    #region Getter / Setter / Method
    /// <summary>
    /// Check if position is behind this wall or not
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public bool IsInbound(Vector2 position)
    {
        if (m_bound.Contains(position))
        {
            m_targetAlpha = 0f;
            return true;
        }

        m_targetAlpha = 1f;
        return false;
    }

    public void SetTargetAlpha(float alpha)
    {
        m_targetAlpha = alpha;
    }

    [ContextMenu("Check Width")]
    public void CheckWidth()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        Width = m_spriteRenderer.bounds.extents.x * 2f;
    }

    #endregion
}
