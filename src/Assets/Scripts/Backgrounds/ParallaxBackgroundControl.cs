using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps a row of randomly picked background tiles as children, ordered left to right in
/// m_backgrounds. It scrolls them against camera motion and adds or removes tiles at the row's
/// ends.
/// </summary>
public class ParallaxBackgroundControl : MonoBehaviour
{
    // Parameters
    public float ChildrenYOffset = -5f; // Y offset of childrens' local position
    public List<GameObject> Prefabs = null;
    // Parallax scrolling parameters controlling base on environment
    public List<ParallaxBackgroundModel> Environments;

    // Private variables
    private float m_lastCameraPosX;
    private float m_lastCameraPosY;
    private List<SpriteRenderer> m_backgrounds = null;
    /// <summary>
    /// True while blocks match an Environments entry. The first matching block after it was false
    /// seeds a tile at leftBound.
    /// </summary>
    private bool m_isGenerating; // determine speed of speeding down
    private float m_currentSpeed;
    private float m_currentOffset;
    private float m_currentChildY;
    private bool m_isScaling = false;
    

    #region Innate Method (Awake/OnEnable/OnDisable/Update)

    void Awake()
    {
        m_backgrounds = new List<SpriteRenderer>();
        m_isGenerating = false;
        // 0.5 matches the default SpeedPercentX of 50 until a scale change replaces it.
        m_currentSpeed = 0.5f;  // default half speed
        m_currentOffset = 0f;
        // m_currentChildY is ChildrenYOffset plus m_currentOffset plus the accumulated vertical
        // parallax. Scale changes swap only the offset part.
        m_currentChildY = ChildrenYOffset + m_currentOffset;
        m_isScaling = false;
    }

    /// <summary>
    /// With no main camera here, the last positions stay 0, so the first camera update moves tiles
    /// by the camera's full position.
    /// </summary>
    void Start()
    {
        if (SingletonBehavior<CameraManager>.Instance.MainCamera != null)
        {
            m_lastCameraPosX = SingletonBehavior<CameraManager>.Instance.MainCamera.transform.position.x;
            m_lastCameraPosY = SingletonBehavior<CameraManager>.Instance.MainCamera.transform.position.y;
        }
    }

    void OnEnable()
    {
        SignalManager.CameraPositionUpdate -= OnCameraUpdatePosition;
        SignalManager.CameraPositionUpdate += OnCameraUpdatePosition;
        SignalManager.NewBlockGenerated -= OnNewBlockGenerated;
        SignalManager.NewBlockGenerated += OnNewBlockGenerated;
        SignalManager.WorldScaleChanged -= OnWorldScaleChanged;
        SignalManager.WorldScaleChanged += OnWorldScaleChanged;
    }

    void OnDisable()
    {
        SignalManager.CameraPositionUpdate -= OnCameraUpdatePosition;
        SignalManager.NewBlockGenerated -= OnNewBlockGenerated;
        SignalManager.WorldScaleChanged -= OnWorldScaleChanged;
    }

    void Update()
    {
        CheckWallPosition();
        CheckCameraPosition();
    }

    #endregion

    #region Signal Handlers

    /// <summary>
    /// Move background according to camera position
    /// </summary>
    /// <param name="newPosition"></param>
    private void OnCameraUpdatePosition(Vector3 newPosition)
    {
        if (m_backgrounds != null)
        {
            // update current child position y
            m_currentChildY -= (newPosition.y - m_lastCameraPosY) / transform.localScale.x * 0.15f;
            foreach (SpriteRenderer background in m_backgrounds)
            {
                // get child local position and update
                Vector3 backgroundLocalPos = background.transform.localPosition;
                // consider screen ratio for adjusting parallax speed
                backgroundLocalPos.x -= (newPosition.x - m_lastCameraPosX) /
                    transform.localScale.x * m_currentSpeed;

                backgroundLocalPos.y = m_currentChildY;
                background.transform.localPosition = backgroundLocalPos;
            }

            m_lastCameraPosX = newPosition.x;
            m_lastCameraPosY = newPosition.y;
        }
    }

    /// <summary>
    /// Generate infinite tiles background by checking environment
    /// </summary>
    /// <param name="environment"></param>
    /// <param name="leftBound"></param>
    /// <param name="rightBound"></param>
    private void OnNewBlockGenerated(EnvironmentModel environment, float leftBound, float rightBound)
    {
        // Check prefab
        if (Prefabs == null || Prefabs.Count == 0)
        {
            return;
        }

        // Check environment is legal one
        if (Environments.Exists((e) =>
        {
            return e.Scale == environment.Scale && e.Type.Contains(environment.Type);
        }))
        {
            // 0. Check if this is the first time after switching world
            if (!m_isGenerating)
            {
                // Every prefab needs a SpriteRenderer on its root. Only tracked tiles move the
                // rightmost edge that the loop below waits on.
                GenerateBackground(leftBound, m_currentChildY);
            }
            m_isGenerating = true;
            
            // 1. Fill all blank after rightmost background till wall (leftBound to rightBound)
            float rightMostWorldX = GetRightMostInWorld();
            while (rightMostWorldX < rightBound)
            {
                GenerateBackground(rightMostWorldX, m_currentChildY);
                rightMostWorldX = GetRightMostInWorld();
            }
        }
        else
        {
            // switch to other scale of enviornment
            if (m_backgrounds.Count > 0 && SingletonBehavior<CameraManager>.Instance.MainCamera != null)
            {
                int lastIndex = m_backgrounds.Count - 1;
                SpriteRenderer lastChild = m_backgrounds[lastIndex];
                float cameraRightPos = SingletonBehavior<CameraManager>.Instance.MainCamera.transform.position.x +
                    SingletonBehavior<CameraManager>.Instance.CameraWidth * 0.5f;
                float childLeftPos = lastChild.bounds.center.x - lastChild.bounds.extents.x;
                if (cameraRightPos < childLeftPos)
                { 
                    // destroy outside background
                    Destroy(lastChild.gameObject);
                    m_backgrounds.RemoveAt(lastIndex);
                }
            }
            m_isGenerating = false;
        }
    }

    private void OnWorldScaleChanged(WorldScales fromScale, WorldScales toScale)
    {
        // A scale with a matching entry keeps the tiles and updates speed and offset. Otherwise
        // all tiles are destroyed, so the next matching block seeds a fresh row.
        bool isLegal = false;
        // Check environment is legal one
        foreach (var settingModel in Environments)
        {
            if (settingModel.Scale == toScale)
            {
                // update speed and relative y
                m_currentSpeed = settingModel.SpeedPercentX / 100f;
                // Swap the old offset for the new one while keeping the accumulated vertical
                // parallax.
                m_currentChildY -= m_currentOffset;
                m_currentOffset = settingModel.OffsetY;
                m_currentChildY += m_currentOffset;
                foreach (SpriteRenderer background in m_backgrounds)
                {
                    // get child local position and update
                    Vector3 backgroundLocalPos = background.transform.localPosition;
                    backgroundLocalPos.y = m_currentChildY;
                    background.transform.localPosition = backgroundLocalPos;
                }
                isLegal = true;
                m_isScaling = true;

                // The string overloads let StopCoroutine cancel a pending timer, so m_isScaling
                // stays true for 1 s after the latest scale change.
                StopCoroutine("StopScaling");
                StartCoroutine("StopScaling");
                break;
            }
        }
        if (!isLegal)
        {
            // remove all children
            foreach (SpriteRenderer background in m_backgrounds)
            {
                Destroy(background.gameObject);
            }
            m_backgrounds.Clear();
            m_isGenerating = false;
        }
    }

    private IEnumerator StopScaling()
    {
        yield return new WaitForSeconds(1f);
        m_isScaling = false;
    }

    #endregion

    #region Getter / Setter / Method

    /// <summary>
    /// Get current position of background (of rightmost background)
    /// </summary>
    /// <returns></returns>
    private float GetRightMostInWorld()
    {
        // Sentinel below any real edge. With no tiles, the fill loop starts appending from it.
        float rightMostPos = -1000000f;
        if (m_backgrounds.Count == 0)
        {
            return rightMostPos;
        }
        foreach (var child in m_backgrounds)
        {
            // our reference is center point
            rightMostPos = Mathf.Max(rightMostPos, child.bounds.center.x + child.bounds.extents.x);
        }
        return rightMostPos;
    }

    /// <summary>
    /// Generate a GameObject for background with specific position
    /// </summary>
    /// <param name="worldX"></param>
    /// <param name="localY"></param>
    /// <param name="isTail">add to tail or not</param>
    private void GenerateBackground(float worldX, float localY, bool isTail = true)
    {
        // prepare world position
        Vector3 backgroundPos = transform.position;
        backgroundPos.x = worldX;

        // instantiate background
        // random
        int randIndex = Random.Range(0, Prefabs.Count);
        GameObject background = Instantiate(Prefabs[randIndex], 
                                            backgroundPos, Quaternion.identity) as GameObject;
        // Set before parenting. Assigning parent keeps the world transform, so the tile keeps this
        // scale in world space.
        background.transform.localScale = transform.localScale;  // same scale
        background.transform.parent = transform;  // adjust child local position

        // adjust local position
        Vector3 backgroundLocalPos = background.transform.localPosition;
        backgroundLocalPos.y = localY;
        background.transform.localPosition = backgroundLocalPos;

        SpriteRenderer backgroundRenderer = background.GetComponent<SpriteRenderer>();
        if (backgroundRenderer != null)
        {
            // A head tile is shifted left by its own full width and inserted first, which keeps
            // the list ordered left to right.
            if (isTail)
            {
                m_backgrounds.Add(backgroundRenderer); // for future references
            }
            else
            {
                background.transform.position -= new Vector3(
                    backgroundRenderer.bounds.extents.x * 2f, 0f, 0f);
                m_backgrounds.Insert(0, backgroundRenderer);
            }
        }
    }

    /// <summary>
    /// Check if the background touches the wall and remove it
    /// </summary>
    private void CheckWallPosition()
    {
        // Only the leftmost tile is checked, so at most one tile behind the wall is removed per
        // frame.
        if (SingletonBehavior<CameraManager>.Instance.Wall != null &&
            m_backgrounds.Count > 0)
        {
            if (m_backgrounds[0].bounds.center.x + m_backgrounds[0].bounds.extents.x <
                SingletonBehavior<CameraManager>.Instance.Wall.transform.position.x)
            {
                // destroy background behind wall
                Destroy(m_backgrounds[0].gameObject);
                m_backgrounds.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Only within 1 s of a scale change. Adds tiles on the left until the row reaches the camera's
    /// left edge, taken as 0.55 of its width for a small overlap.
    /// </summary>
    private void CheckCameraPosition()
    {
        if (m_backgrounds.Count > 0 && m_isScaling &&
            SingletonBehavior<CameraManager>.Instance.MainCamera != null)
        {
            float cameraLeftPos = SingletonBehavior<CameraManager>.Instance.MainCamera.transform.position.x -
                SingletonBehavior<CameraManager>.Instance.CameraWidth * 0.55f;
            float childLeftPos = m_backgrounds[0].bounds.center.x - m_backgrounds[0].bounds.extents.x;
            while (cameraLeftPos < childLeftPos)
            {
                // generate leftward background
                GenerateBackground(childLeftPos, m_currentChildY, false);
                // update child left position
                childLeftPos = m_backgrounds[0].bounds.center.x - m_backgrounds[0].bounds.extents.x;
            }
        }
    }

    #endregion
}
