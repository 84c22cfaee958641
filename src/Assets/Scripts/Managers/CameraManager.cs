/*
 * Drives the main orthographic camera each frame: it eases the camera size toward a target set by
 * the world scale and follows the average position of burning objects inside margin boxes. It also
 * asks FlammableManager to generate levels as the view nears their edges. Three parallel lists
 * (left bounds, environments, horizon pairs) are filled by AddLeftBound. UpdateWall consumes them
 * from the front to move the wall and drop old levels, while UpdateBGM and UpdateHorizon scan them
 * to pick the music zone and the floor height. Update runs size, position, generation, background,
 * wall, music and horizon in that order, so later steps use the size and position set earlier in
 * the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CameraManager : SingletonBehavior<CameraManager> {
	/// <summary>
	/// Orthographic size per unit of world scale: Start and OnWorldScaleChanged multiply it by the
	/// scale's integer value, so a scale worth 3 gives a target size of 6.
	/// </summary>
	public const float DEFAULT_SIZE = 2f;
	public const float DEFAULT_ASPECT = 16f / 9f;
	/// <summary>
	/// Wall Y scale at DEFAULT_SIZE; UpdateWall scales it in proportion, so at size 4 the wall's Y
	/// scale is 16.
	/// </summary>
	public const float DEFAULT_WALL_SCALE_Y = 8f;

    /// <summary>
    /// Snap threshold for the size and horizon lerps, so they settle exactly on the target instead
    /// of approaching it forever.
    /// </summary>
    private const float EPS = 0.001f;

    private Camera m_mainCamera;

	private float m_targetSize;
	private float m_currentSize;

    /// <summary>
    /// Goal the camera lerps toward; its x and y move only when the fire center leaves a margin
    /// box, which gives a dead zone.
    /// </summary>
    private Vector3 m_targetPos;
    /// <summary>
    /// Starts at 0 so the first non-space frame generates a level; afterwards it holds the x
    /// returned by GenerateLevel, and the next generation happens when the camera's right edge
    /// reaches it.
    /// </summary>
    private float m_generatorTriggerX;

    public float ZoomSpeed = 4f;
    public float FollowSpeed = 4f;
    public float RotateSpeed = 5f;

    /// <summary>
    /// Fractions of the view size; for example, a width of 10 with MarginPercentX 0.3 lets the
    /// target x lag up to 1.5 units behind the fire center.
    /// </summary>
    public float MarginPercentX = 0.3f;
    public float MarginPercentTop = 0.5f;
    public float MarginPercentBottom = 0.1f;
    public float CurrentPosMarginPercent = 0.1f;

    /// <summary>
    /// A negative width marks the space bound as unset; CheckGenerator anchors x and y on the first
    /// space frame that sees it.
    /// </summary>
    public Rect SpaceGeneratorBound;

    /// <summary>
    /// Percent of the current orthographic size added above the fire center in space; 50 at size 6
    /// puts the camera 3 units above it.
    /// </summary>
    [Range(0f, 100f)]
    public float SpaceCameraOffset = 50f;

    /// <summary>
    /// Stays -1 until Start or a size change derives it from the camera's orthographic size.
    /// </summary>
    private float m_cameraHeight = -1f;
    public float CameraHeight {
        get { return m_cameraHeight; }
        set { m_cameraHeight = value; }
    }
    private float m_cameraWidth = -1f;
    public float CameraWidth { 
        get { return m_cameraWidth; }
        set { m_cameraWidth = value; }
    }
    public float HorizonUpdateSpeed = 1f;

    /// <summary>
    /// Smoothed copy of HorizonLevel that the position clamps actually use.
    /// </summary>
    private float m_currentHorizon;
    public float HorizonLevel { get; set; }

    public Camera MainCamera {
        get {
            if(m_mainCamera == null) {
                m_mainCamera = Camera.main;
            }
            return m_mainCamera;
        }
    }

    /// <summary>
    /// World x that the camera's left edge may not cross; it rises as old levels scroll away and is
    /// set to float.MinValue in space.
    /// </summary>
    public float LeftBound { get; set; }
    
    public GameObject Wall;
    /// <summary>
    /// Full sprite width, taken from twice the extents; stays zero without a sprite.
    /// </summary>
    private float m_wallWidth;

    /// <summary>
    /// Parallel lists kept index-aligned by AddLeftBound and removed from together in UpdateWall;
    /// bounds are expected in ascending x.
    /// </summary>
    private List<float> m_leftBounds;
    private List<EnvironmentModel> m_environments;
    private List<Vector2> m_horizons;

    public List<BackgroundModel> Backgrounds;
    public List<SpriteRenderer> SpaceBackgrounds;
    public List<float> SpaceHeights;


    private void Awake() {
        m_targetPos = Vector3.zero;
        m_generatorTriggerX = 0f;
        
        // Width -1 is the unset marker that CheckGenerator tests.
        SpaceGeneratorBound = new Rect(0f, 0f, -1f, -1f);

        HorizonLevel = 0f;
        m_currentHorizon = HorizonLevel;

        if (Wall != null) {
            SpriteRenderer wallSprite = Wall.GetComponent<SpriteRenderer>();
            if (wallSprite != null) {
                m_wallWidth = wallSprite.bounds.extents.x * 2f;
            }
        }
        
		LeftBound = 0f;
		m_leftBounds = new List<float>();
		m_environments = new List<EnvironmentModel>();
        m_horizons = new List<Vector2>();

		// Caps the frame rate at 60, which also bounds the per-frame lerp factors that scale with
		// Time.deltaTime.
		Application.targetFrameRate = 60;
	}

    private void OnEnable() {
        // Removing before adding keeps a re-enable from subscribing the handler twice.
        SignalManager.WorldScaleChanged -= OnWorldScaleChanged;
        SignalManager.WorldScaleChanged += OnWorldScaleChanged;
    }

    private void OnDisable() {
        SignalManager.WorldScaleChanged -= OnWorldScaleChanged;
    }

    void Start() {
        m_mainCamera = Camera.main;
        m_targetSize = DEFAULT_SIZE * (int)ScaleManager.Instance.CurrentScale;
        m_currentSize = m_targetSize;

        if (m_mainCamera != null) {
            m_targetPos = m_mainCamera.transform.position;
            // Height is twice the orthographic size and width is height times aspect: size 2 at
            // 16:9 gives 4 by about 7.11.
            m_cameraHeight = m_mainCamera.orthographicSize * 2f;
            m_cameraWidth = m_cameraHeight * m_mainCamera.aspect;
        }
    }

    void Update() {
        if (m_mainCamera == null) {
            m_mainCamera = Camera.main;
        }
        
		UpdateCameraSize();
        UpdateCameraPosition();

        CheckGenerator();

        UpdateBackground();

        UpdateWall();
        
		UpdateBGM();
        UpdateHorizon();
    }

	private void UpdateCameraSize() {
		// Frame-rate scaled lerp factor; at 60 fps and ZoomSpeed 4 about 6.7% of the remaining gap
		// closes each frame.
		float percentage = Time.deltaTime * ZoomSpeed;
		m_currentSize = Mathf.Lerp(m_currentSize, m_targetSize, percentage);

		if (Mathf.Abs(m_currentSize - m_targetSize) < EPS) {
			m_currentSize = m_targetSize;
		}

        // The camera is written only when it differs by more than a tiny amount, and the cached
        // width and height are refreshed with it.
        if (m_mainCamera != null && Mathf.Abs(m_mainCamera.orthographicSize - m_currentSize) > 0.0005f) {
            m_mainCamera.orthographicSize = m_currentSize;
            m_cameraHeight = m_mainCamera.orthographicSize * 2f;
            m_cameraWidth = m_cameraHeight * m_mainCamera.aspect;
        }
    }

    private void UpdateCameraPosition() {
        if (m_mainCamera == null) {
            return;
        }

        Vector3 oldCamPos = m_mainCamera.transform.position;

        List<FlammableObjectControl> onFireObjects = FlammableManager.Instance.GetOnFireObjects();

        // Don't follow anything if nothing is on fire.
        if (onFireObjects.Count == 0) {
            return;
        }

        float averageX = 0f;
        float averageY = 0f;
        foreach (FlammableObjectControl fireObj in onFireObjects) {
            averageX += fireObj.transform.position.x;
            averageY += fireObj.transform.position.y;
        }
        averageX /= onFireObjects.Count;
        averageY /= onFireObjects.Count;

        // The horizon smooths only while something burns, because of the early return above.
        if (Mathf.Abs(m_currentHorizon - HorizonLevel) > EPS) {
            m_currentHorizon = Mathf.Lerp(m_currentHorizon, HorizonLevel, Time.deltaTime * HorizonUpdateSpeed);
        } else {
            m_currentHorizon = HorizonLevel;
        }

        // Dead zone: with a half-margin of 1.5, a target x of 0 and a fire center at 4, the target
        // moves to 2.5, keeping the center exactly at the margin.
        if (Mathf.Abs(averageX - m_targetPos.x) > m_cameraWidth * MarginPercentX / 2) {
            m_targetPos.x = averageX > m_targetPos.x ?
                averageX - m_cameraWidth * MarginPercentX / 2 :
                averageX + m_cameraWidth * MarginPercentX / 2;
        }

        // Keeps the target between averageY minus a quarter of the height (top 0.5) and averageY
        // plus 5% of it (bottom 0.1); with height 4 that is averageY - 1 to averageY + 0.2.
        if (m_targetPos.y < averageY - m_cameraHeight / 2 * MarginPercentTop) {
            m_targetPos.y = averageY - m_cameraHeight / 2 * MarginPercentTop;
        }
        if (m_targetPos.y > averageY + m_cameraHeight / 2 * MarginPercentBottom) {
            m_targetPos.y = averageY + m_cameraHeight / 2 * MarginPercentBottom;
        }

        // The left edge may not pass LeftBound and the bottom edge may not drop below the smoothed
        // horizon; these clamps come last so they override the margins.
        m_targetPos.x = Mathf.Max(m_targetPos.x, m_cameraWidth / 2 + LeftBound);
        m_targetPos.y = Mathf.Max(m_targetPos.y, m_cameraHeight / 2 + m_currentHorizon);

        
        
        // In space the vertical target is fixed relative to the fire center, ignoring the margins
        // and horizon.
        if (ScaleManager.Instance.IsInSpace) {
            m_targetPos.y = averageY + SpaceCameraOffset / 100f * m_currentSize;
        }

        m_mainCamera.transform.position = Vector3.Lerp(m_mainCamera.transform.position, m_targetPos, FollowSpeed * Time.deltaTime);
        Vector3 newPos = m_mainCamera.transform.position;

        // Hard clamp after the lerp so the fire center never leaves the central (1 -
        // CurrentPosMarginPercent) of each half-screen even while the lerp lags; the bound clamps
        // after it still win.
        if (!ScaleManager.Instance.IsInSpace) {
            newPos.x = Mathf.Min(Mathf.Max(newPos.x, averageX - m_cameraWidth / 2 * (1 - CurrentPosMarginPercent))
                , averageX + m_cameraWidth / 2 * (1 - CurrentPosMarginPercent));
            newPos.y = Mathf.Min(Mathf.Max(newPos.y, averageY - m_cameraHeight / 2 * (1 - CurrentPosMarginPercent))
                , averageY + m_cameraHeight / 2 * (1 - CurrentPosMarginPercent));
            newPos.x = Mathf.Max(newPos.x, m_cameraWidth / 2 + LeftBound);
            newPos.y = Mathf.Max(newPos.y, m_cameraHeight / 2 + m_currentHorizon);
        }

        // Restores the original z, which the lerp toward the target's z may have changed.
        newPos.z = oldCamPos.z;

        m_mainCamera.transform.position = newPos;

        if (SignalManager.CameraPositionUpdate != null) {
            SignalManager.CameraPositionUpdate(m_mainCamera.transform.position);
        }
    }

    private void CheckGenerator() {
        if (m_mainCamera != null) {
            if (!ScaleManager.Instance.IsInSpace) {
                // Generation fires when the camera's right edge reaches the trigger x returned by
                // the previous call.
                if (m_mainCamera.transform.position.x + CameraWidth / 2 >= m_generatorTriggerX) {
                    m_generatorTriggerX = FlammableManager.Instance.GenerateLevel(false, 0);
                }
            } else {
                if (FlammableManager.Instance.CurrentHeight >= FlammableManager.MAX_SPACE_HEIGHT) {
                    return;
                }
                // First space frame: anchor the bound at the camera's x and top edge and generate
                // upward.
                if (SpaceGeneratorBound.width < 0f) {
                    SpaceGeneratorBound.x = m_mainCamera.transform.position.x;
                    SpaceGeneratorBound.y = m_mainCamera.transform.position.y + CameraHeight / 2;
                    FlammableManager.Instance.GenerateLevel(true, 0);
                } else {
                    // Only one generation per frame, checked in order: upward, then left (-1),
                    // then right (1). The checks use the full width and height, so they trigger
                    // well before the view edge reaches the bound.
                    if (m_mainCamera.transform.position.y + CameraHeight > SpaceGeneratorBound.y) {
                        FlammableManager.Instance.GenerateLevel(true, 0);
                    } else if (m_mainCamera.transform.position.x - CameraWidth < SpaceGeneratorBound.x - SpaceGeneratorBound.width / 2) {
                        FlammableManager.Instance.GenerateLevel(true, -1);
                    } else if (m_mainCamera.transform.position.x + CameraWidth > SpaceGeneratorBound.x + SpaceGeneratorBound.width / 2) {
                        FlammableManager.Instance.GenerateLevel(true, 1);
                    }
                }
                
            }
        }
    }

    private void UpdateWall() {
        if (m_mainCamera != null && Wall != null) {
            if (!ScaleManager.Instance.IsInSpace) {
                Vector3 wallPos = Wall.transform.position;
                Vector3 wallScale = Wall.transform.localScale;

                wallPos.y = m_mainCamera.transform.position.y;
                // Stretches the wall with the zoom so it keeps covering the view height.
                wallScale.y = m_currentSize / DEFAULT_SIZE * DEFAULT_WALL_SCALE_Y;
                
                // At least two bounds are needed. Once the second level's start is left of the
                // camera's left edge, the first level is fully off screen. The wall's right edge
                // is then set at the first bound, LeftBound becomes that bound, the front entries
                // are dropped and older levels are destroyed. At most one level is retired per
                // frame.
                if (m_leftBounds.Count > 1) {
                    float nearLeftBound = m_leftBounds[0];
                    if (m_leftBounds[1] < m_mainCamera.transform.position.x - m_cameraWidth / 2) {
                        wallPos.x = nearLeftBound - m_wallWidth / 2;
                        LeftBound = nearLeftBound;
                        m_leftBounds.RemoveAt(0);
                        m_environments.RemoveAt(0);
                        m_horizons.RemoveAt(0);
                        FlammableManager.Instance.DestroyOldLevels(LeftBound, false);
                    }
                }

                Wall.transform.position = wallPos;
                Wall.transform.localScale = wallScale;
            } else {
                // In space the wall is hidden, both clamps are lifted by setting them to
                // float.MinValue, and levels below the view's bottom edge are destroyed each
                // frame.
                if (Wall.activeInHierarchy) {
                    Wall.SetActive(false);
                }
                LeftBound = float.MinValue;
                HorizonLevel = float.MinValue;
                FlammableManager.Instance.DestroyOldLevels(m_mainCamera.transform.position.y - m_mainCamera.orthographicSize, true);
            }
        }
    }

    private void UpdateBGM() {
        if (m_mainCamera != null && m_leftBounds != null) {
            int boundCount = m_leftBounds.Count;
            // Scanning from the end finds the last bound at or left of the camera's right edge:
            // bounds 0, 20, 40 with the right edge at 25 select index 1. The zone changes only if
            // that environment matches the current scale.
            for(int i = boundCount - 1; i >= 0; i--) {
                if (m_mainCamera.transform.position.x + m_cameraWidth / 2 >= m_leftBounds[i]) {
                    if (i == boundCount - 1 ||
                       m_mainCamera.transform.position.x + m_cameraWidth / 2 < m_leftBounds[i + 1]) {
                        if (AudioManager.Instance != null && ScaleManager.Instance.CurrentScale == m_environments[i].Scale) {
							AudioManager.Instance.ChangeZone(m_environments[i]);
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes the minimum of both horizon components over every level whose bound is at or left of
    /// the camera's right edge. Horizons (1, 3) and (2, 0.5) give 0.5. If no level qualifies,
    /// HorizonLevel keeps its previous value.
    /// </summary>
    private void UpdateHorizon()
    {
        if (m_mainCamera != null && m_leftBounds != null)
        {
            int boundCount = m_leftBounds.Count;
            float closestWallHeight = float.MaxValue;
            for (int i = boundCount - 1; i >= 0; i--)
            {
                if (m_mainCamera.transform.position.x + m_cameraWidth / 2 >= m_leftBounds[i])
                {
                    closestWallHeight = Mathf.Min(closestWallHeight, m_horizons[i].x);
                    closestWallHeight = Mathf.Min(closestWallHeight, m_horizons[i].y);
                }
            }
            if (closestWallHeight != float.MaxValue)
            {
                HorizonLevel = closestWallHeight;
            }
        }
    }

    private void OnWorldScaleChanged(WorldScales fromScale, WorldScales toScale) {
        // Sets only the target; UpdateCameraSize eases the real size toward it over the following
        // frames.
        m_targetSize = DEFAULT_SIZE * (int)toScale;
    }

    private IEnumerator RotateCamera(float target) {
        if (m_mainCamera == null) {
            m_mainCamera = Camera.main;
        }

        while (m_mainCamera != null) {
            float currentAngle = m_mainCamera.transform.rotation.eulerAngles.z;
            if (Mathf.Abs(currentAngle - target) < RotateSpeed) {
                currentAngle = target;
                m_mainCamera.transform.rotation = Quaternion.Euler(0f, 0f, target);
                break;
            }
            m_mainCamera.transform.Rotate(0f, 0f, RotateSpeed);
            yield return null;
        }
    }

    public void AddLeftBound(float newBound, EnvironmentModel newEnvironment, Vector2 horizon) {
        // The lists are created lazily so the method works even if it is called before Awake.
        if (m_leftBounds == null) {
            m_leftBounds = new List<float>();
        }
        if (m_environments == null) {
            m_environments = new List<EnvironmentModel>();
        }
        if (m_horizons == null)
        {
            m_horizons = new List<Vector2>();
        }

        if (m_leftBounds.Count == 0) {
            m_leftBounds.Add(newBound);
            m_environments.Add(newEnvironment);
            m_horizons.Add(horizon);
        } else {
            // An out-of-order bound is only logged; it is still appended so the three lists stay
            // aligned.
            if (m_leftBounds[m_leftBounds.Count - 1] > newBound) {
                Debug.LogWarning("Why is the lastest bound smaller than the last one?");
            }
            m_leftBounds.Add(newBound);
            m_environments.Add(newEnvironment);
            m_horizons.Add(horizon);
        }
    }

    public void UpdateBackground() {
        // Scales below the current one are fully opaque and higher scales are hidden. The current
        // scale's alpha tracks displayed temperature over maximum, with a float cast so integer
        // division is avoided: 30 of 120 gives 0.25.
        if (Backgrounds != null) {
            foreach (BackgroundModel model in Backgrounds) {
                if (model.Scale < ScaleManager.Instance.CurrentScale) {
                    model.BackgroundSprite.gameObject.SetActive(true);
                    Color backgroundColor = model.BackgroundSprite.color;
                    backgroundColor.a = 1;
                    model.BackgroundSprite.color = backgroundColor;
                } else if (model.Scale == ScaleManager.Instance.CurrentScale) {
                    model.BackgroundSprite.gameObject.SetActive(true);
                    Color toxicColor = model.BackgroundSprite.color;
					toxicColor.a = (float)UIManager.Instance.DisplayTemp / TemperatureManager.Instance.MaxTemp;
                    model.BackgroundSprite.color = toxicColor;
                } else {
                    model.BackgroundSprite.gameObject.SetActive(false);
                }
            }
        }

        if (SpaceBackgrounds != null && SpaceHeights != null) {
            // Index i + 1 is read from SpaceHeights, so heights must outnumber the backgrounds
            // used. With 3 backgrounds and 4 heights all 3 are processed; if there are no more
            // heights than backgrounds, nothing is updated.
            int maxSpaceBackgroundCount = Mathf.Min(SpaceBackgrounds.Count, SpaceHeights.Count);
            if (maxSpaceBackgroundCount < SpaceHeights.Count) {
                for (int i = 0; i < maxSpaceBackgroundCount; i++) {
                    // Below SCALE3 the space layers are hidden, at SCALE3 they fade with the
                    // average fire height, and above it they are fully opaque.
                    if (ScaleManager.Instance.CurrentScale < WorldScales.SCALE3) {
                        SpaceBackgrounds[i].gameObject.SetActive(false);
                    } else if (ScaleManager.Instance.CurrentScale == WorldScales.SCALE3) {
                        SpaceBackgrounds[i].gameObject.SetActive(true);
                        List<FlammableObjectControl> onFireObjects = FlammableManager.Instance.GetOnFireObjects();
						float yPos = 0;
                        foreach (FlammableObjectControl flo in onFireObjects) {
							yPos += flo.transform.position.y;
                        }
                        // Guards against dividing by zero; with nothing burning, yPos stays 0.
                        if (onFireObjects.Count > 0) {
                        	yPos = yPos / onFireObjects.Count;
                        }
                        Color spaceBgColor = SpaceBackgrounds[i].color;
						// Alpha ramps linearly between the horizon plus heights i and i + 1:
						// heights 10 and 20, horizon 0 and a fire height of 15 give 0.5.
						if (HorizonLevel + SpaceHeights[i] >= yPos) {
							spaceBgColor.a = 0;
						} else if (HorizonLevel + SpaceHeights[i + 1] <= yPos) {
							spaceBgColor.a = 1;
						} else {
							spaceBgColor.a = (yPos - HorizonLevel - SpaceHeights[i]) / (SpaceHeights[i + 1] - SpaceHeights[i]);
						}
						SpaceBackgrounds[i].color = spaceBgColor;
                    } else {
                        SpaceBackgrounds[i].gameObject.SetActive(true);
                        Color newSpaceBg = SpaceBackgrounds[i].color;
                        newSpaceBg.a = 1;
                        SpaceBackgrounds[i].color = newSpaceBg;
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Returns false with a zero vector when no main camera can be found, so callers must check the
    /// result before using pos.
    /// </summary>
    public bool GetCameraPosition(out Vector3 pos) {
        if (m_mainCamera == null)
        {
            m_mainCamera = Camera.main;
        }

        if (m_mainCamera != null)
        {
            pos = m_mainCamera.transform.position;
            return true;
        } else
        {
            pos = Vector3.zero;
            return false;

        }
    }
}

/// <summary>
/// Serializable pair of sprite and world scale, editable in the Inspector, that UpdateBackground
/// compares against the current scale to show, fade or hide the sprite.
/// </summary>
[Serializable]
public class BackgroundModel {
    [SerializeField]
    private SpriteRenderer m_backgroundSprite;
    [SerializeField]
    private WorldScales m_scale;

    public SpriteRenderer BackgroundSprite {
        get {
            return m_backgroundSprite;
        }
        set {
            m_backgroundSprite = value;
        }
    }
    public WorldScales Scale {
        get {
            return m_scale;
        }
        set {
            m_scale = value;
        }
    }
}
