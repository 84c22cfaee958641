/*
 * Turns keyboard and touch input into SignalManager events each frame while the game is not
 * paused: horizontal movement with a direction of 1 or -1 and a speed fraction, jump start, held
 * vertical movement, and in some touch schemes a charge direction or one full jump. Touch input
 * goes to one scheme method chosen by the static TouchScheme. The pad-style schemes share
 * m_currentFingerId and m_centerPos: GetNewFinger fills them when no finger is tracked, and they
 * reset to -1 once that finger ends or disappears. Holding exactly four fingers down for more than
 * four seconds toggles invincibility on FlammableManager.
 */
using System.Collections.Generic;
using UnityEngine;

// Attached to InputManager object.
public class InputManager : SingletonBehavior<InputManager>
{
    // Types of screen scheme
    public enum TouchScreenScheme
    {
        Placeholder = 0,
        BinaryPad = 1,
        SwipeDrag = 2,
        DPad = 3,
        Tilt = 4
    }

    // Constant Value:
    public const float MAX_HORIZONTAL_DIS = 10f;
    /// <summary>
    /// Fraction of screen width where the BinaryPad centre sits; the jump button mirrors it at 1
    /// minus this value.
    /// </summary>
    public const float PAD_CENTER_X = 0.2f;
    /// <summary>
    /// Pixels of dead zone on each side of the BinaryPad centre in which no horizontal movement is
    /// sent.
    /// </summary>
    public const float HORIZONTAL_BUFFER = 10f;
    public const float BUTTON_SHOW_TIME = 0.5f;

	/// <summary>
	/// A SwipeDrag finger released within this many seconds counts as a swipe or a tap; a longer
	/// hold triggers neither on release.
	/// </summary>
	public const float SWIPE_TIME_THRESHOLD = 0.3f;
	/// <summary>
	/// Minimum distance in pixels between touch-down and release for a quick SwipeDrag gesture to
	/// count as a charge rather than a jump.
	/// </summary>
	public const float MIN_POS_DELTA = 50f;

    // Tilt
    public const float MIN_ANGLE = 60f;
    public const float MAX_ANGLE = 120f;
    public const float BUFFER_ANGLE = 5f;

    // Public field:
    [Range(0, 1)]
    public float RollingSpeed = 1f;

    // Static field:
    private static TouchScreenScheme m_touchScheme = TouchScreenScheme.BinaryPad;

    // Pad position.
    private static Vector2 DefaultPadPos { get { return new Vector2(PAD_CENTER_X * Screen.width, Screen.height * 0.8f); } }
    /// <summary>
    /// Both positions are screen pixels at 80% of the height; on a 1920x1080 screen the pad sits at
    /// (384, 864) and the jump button at (1536, 864).
    /// </summary>
    private static Vector2 DefaultJumpPos { get { return new Vector2((1f - PAD_CENTER_X) * Screen.width, Screen.height * 0.8f); } }

    /// <summary>
    /// Setting the scheme also updates the on-screen buttons when a UIManager exists: BinaryPad
    /// shows the pad and, outside space, the jump button with a time of -1, while any other scheme
    /// passes 0 for both.
    /// </summary>
    public static TouchScreenScheme TouchScheme
    {
        get { return m_touchScheme; }
        set
        {
            m_touchScheme = value;
            if (SingletonBehavior<UIManager>.Instance != null)
            {
                if (m_touchScheme == TouchScreenScheme.BinaryPad)
                {
                    SingletonBehavior<UIManager>.Instance.ShowPadButton(DefaultPadPos, -1);
                    if (!SingletonBehavior<ScaleManager>.Instance.IsInSpace)
                    {
                        SingletonBehavior<UIManager>.Instance.ShowJumpButton(DefaultJumpPos,-1);
                    }
                }
                else
                {
                    SingletonBehavior<UIManager>.Instance.ShowPadButton(DefaultPadPos, 0f);
                    SingletonBehavior<UIManager>.Instance.ShowJumpButton(DefaultJumpPos, 0f);
                }
            }
        }
    }

    private static List<TouchScreenScheme> m_schemes = null;
    /// <summary>
    /// Returns the value after currentScheme in the list from Utility.GetEnumValues, wrapping from
    /// the last entry back to the first; the list is fetched once and cached. An unknown value
    /// gives IndexOf -1, so the first entry is returned.
    /// </summary>
    public static TouchScreenScheme GetNextScheme(TouchScreenScheme currentScheme)
    {
        if (m_schemes == null)
        {
            m_schemes = Utility.GetEnumValues<TouchScreenScheme>();
        }
        int index = m_schemes.IndexOf(currentScheme);
        index = (index+1) % m_schemes.Count;
        return m_schemes[index];
    }

    // Private field:
    private int m_fingerNum = -1;

    /// <summary>
    /// Seconds since SwipeDrag picked up its current finger, compared with SWIPE_TIME_THRESHOLD on
    /// release.
    /// </summary>
    private float m_currentTime = 0f;
    /// <summary>
    /// Seconds the four-finger hold has lasted; reset on any frame without exactly four fingers
    /// counted.
    /// </summary>
    private float m_holdingTime = 0f;

    /// <summary>
    /// Id of the finger driving movement in pad-style schemes, or -1 when none is tracked.
    /// </summary>
    private int m_currentFingerId = -1;
    /// <summary>
    /// Screen position where the tracked finger was picked up; drag offsets are measured from it,
    /// and GetNewFinger prefers the moving finger nearest to it.
    /// </summary>
    private Vector2 m_centerPos = Vector2.zero;

    #region Base MonoBehaviour Method
    protected override void Awake()
    {
        base.Awake();
        // The gyro is switched on here so that TiltScheme can read its attitude.
        Input.gyro.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Input is polled only while the pause menu reports the game unpaused, which requires a
        // PauseMenuManager instance.
        if (!SingletonBehavior<PauseMenuManager>.Instance.IsGamePaused)
        {
            CheckKeyboardInput();
            CheckTouchScreen();
        }
    }

    #endregion

    // Method for keyboard input controller.
    private void CheckKeyboardInput()
    {
		// Left and right are checked separately, so holding both sends a 1 and a -1 in the same
		// frame.
		if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
		{
		    if (SignalManager.HorizontalMovement != null)
		    {
		        SignalManager.HorizontalMovement(1, RollingSpeed);
		    }
		}
		if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
		{
		    if (SignalManager.HorizontalMovement != null)
		    {
		        SignalManager.HorizontalMovement(-1, RollingSpeed);
		    }
		}
		// On the first frame W or Up is pressed a jump starts; each later frame it stays held
		// sends vertical movement instead.
		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
		{
		    if (SignalManager.JumpStarted != null)
		    {
		        SignalManager.JumpStarted();
		    }
		}
		else if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
		{
		    if (SignalManager.VerticalMovement != null)
		    {
		        SignalManager.VerticalMovement();
		    }
		}
    }

    // Method for touch screen controller.
    private void CheckTouchScreen()
    {
        // If no finger on screen, make fingerNum to 0
        // iphone update only run once for 1->0 to read the phase ended event
        if (Input.touchCount == 0)
        {
            // A frame with no touches clears the -1 lock set below; otherwise the count is updated
            // only while unlocked.
            m_fingerNum = 0;
        }
        else if (m_fingerNum >= 0)
        {
            m_fingerNum = Input.touchCount;
        }

        // If there are 5 finger on screen, do nothing
        if (m_fingerNum == 5)
        {
            // Five fingers set a -1 lock that holds, whatever the count, until every finger is
            // lifted, so dropping from five to four fingers cannot start the hold timer.
            m_fingerNum = -1;
        }
		// Only exactly four fingers get here; after more than 4 s the toggle fires and the timer
		// restarts, so a continued hold toggles again every 4 s.
		if (m_fingerNum >= 4)
		{
            m_holdingTime += Time.deltaTime;
            if (m_holdingTime > 4f)
            {
                SingletonBehavior<FlammableManager>.Instance.ToggleInvincible();
                m_holdingTime = 0f;
            }
		}
        else
        {
            m_holdingTime = 0;
        }

        // Exactly one scheme method runs per frame, chosen by the static scheme.
        switch (TouchScheme)
        {
            case TouchScreenScheme.Placeholder:
                PlaceholderScheme();
                break;

            case TouchScreenScheme.BinaryPad:
                BinaryPadScheme();
                break;

            case TouchScreenScheme.SwipeDrag:
                SwipeDragScheme();
                break;

            case TouchScreenScheme.DPad:
                DPadScheme();
                break;

            case TouchScreenScheme.Tilt:
                TiltScheme();
                break;

            default:
                break;
        }
    }

    // Actual implement of controller scheme

    private void PlaceholderScheme()
    {
        // Each touch is handled on its own, so several touches can send several signals in one
        // frame. Touches in the lower half of the left or right quarter of the width roll at
        // RollingSpeed; any other touch starts a jump on its first frame and sends vertical
        // movement afterwards.
        for (int i=0;i<Input.touchCount;i++)
        {
            Touch t = Input.GetTouch(i);

            // If touch on left/right of screen, roll
            if (t.position.x < Screen.width * 0.25f)
            {
                if (t.position.y < Screen.height * 0.5f)
                {
                    if (SignalManager.HorizontalMovement != null)
                    {
                        SignalManager.HorizontalMovement(-1, RollingSpeed);
                    }
                    continue;
                }

            }
            if (t.position.x > Screen.width * 0.75f)
            {
                if (t.position.y < Screen.height * 0.5f)
                {
                    if (SignalManager.HorizontalMovement != null)
                    {
                        SignalManager.HorizontalMovement(1, RollingSpeed);
                    }
                    continue;
                }
            }

            // If touch middle of screen, jump
            if (t.phase == TouchPhase.Began && SignalManager.JumpStarted != null)
            {
                SignalManager.JumpStarted();
            }
            else
            {
                if (SignalManager.VerticalMovement != null)
                {
                    SignalManager.VerticalMovement();
                }
            }
        }
    }

    /// <summary>
    /// One finger picked up in the left half of the screen moves left or right at full speed
    /// depending on its side of the pad centre. The first other active finger in the right half,
    /// not above 80% of the height, jumps.
    /// </summary>
    private void BinaryPadScheme()
    {
        // Reset button press value.
        SingletonBehavior<UIManager>.Instance.SetPadButtonPress(0);
        SingletonBehavior<UIManager>.Instance.SetJumpButtonPress(false);

        // Copied into a list so the tracked finger can be looked up by id with Exists and Find.
        List<Touch> touches = new List<Touch>(Input.touches);
        
        // Assign new finger ID when last one ended
        if (m_currentFingerId < 0)
        {
            // Pad area
            GetNewFinger(touches, 0f, 0.5f);
        }
        // If the current fingerState not end
        // Check control scheme, each finger will control either horizontal or vertical movement
        // FingerState example: you can control jump action while walking
        else if(touches.Exists(t => t.fingerId == m_currentFingerId))
        {
            Touch currentFinger = touches.Find(t => t.fingerId == m_currentFingerId);
            // A finger that ended or was cancelled frees the slot; a new one can be picked only on
            // the next frame.
            if (currentFinger.phase == TouchPhase.Ended || currentFinger.phase == TouchPhase.Canceled)
            {
                m_currentFingerId = -1;
            }
            else
            {
                // Set button pressed if there is a moving finger in pad area
                Vector2 position = currentFinger.position;

                // Check horizontal position
                int horizontalPress = 0;
                // With a 1920 px width the centre is 384, so x above 394 moves right, x below 374
                // moves left, and anything between leaves horizontalPress at 0. horizontalPress
                // also stays 0 when no listener is attached.
                if (position.x > PAD_CENTER_X * Screen.width + HORIZONTAL_BUFFER && SignalManager.HorizontalMovement != null)
                {
                    SignalManager.HorizontalMovement(1, 1f);
                    horizontalPress = 1;
                }
                else if (position.x < PAD_CENTER_X * Screen.width - HORIZONTAL_BUFFER && SignalManager.HorizontalMovement != null)
                {
                    SignalManager.HorizontalMovement(-1, 1f);
                    horizontalPress = -1;
                }
                SingletonBehavior<UIManager>.Instance.SetPadButtonPress(horizontalPress);

                // Show pad at default position
                SingletonBehavior<UIManager>.Instance.ShowPadButton(DefaultPadPos, BUTTON_SHOW_TIME);
                
            }
        }
        else
        {
            // Make fingerID not able to match
            m_currentFingerId = -1;
        }

        // Other finger controller (except control pad)
        foreach (Touch t in touches)
        {
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                continue;
            }
            // The pad finger is excluded so it cannot also jump; the break allows at most one jump
            // or vertical signal per frame however many fingers qualify.
            if (t.position.x / Screen.width >= 0.5f && t.position.y / Screen.height <= 0.8f && t.fingerId != m_currentFingerId)
            {

                // Consider as jump action
                if (t.phase == TouchPhase.Began && SignalManager.JumpStarted != null)
                {
                    SignalManager.JumpStarted();
                }
                else
                {
                    if (SignalManager.VerticalMovement != null)
                    {
                        SignalManager.VerticalMovement();
                    }
                }

                // In space the jump button is not shown or pressed, but the jump signals above are
                // still sent.
                if (!SingletonBehavior<ScaleManager>.Instance.IsInSpace)
                {
                    SingletonBehavior<UIManager>.Instance.SetJumpButtonPress(true);
                    SingletonBehavior<UIManager>.Instance.ShowJumpButton(DefaultJumpPos, BUTTON_SHOW_TIME);
                }

                break;
            }
        }
    }

    /// <summary>
    /// The tracked finger may start anywhere. While it is held, its horizontal offset from where it
    /// touched down sets direction and speed. A quick release either charges toward the swipe or
    /// performs one full jump.
    /// </summary>
    private void SwipeDragScheme()
    {
        List<Touch> touches = new List<Touch>(Input.touches);
        // when all finger released
        if (m_currentFingerId < 0)
        {
            // Pad area
            GetNewFinger(touches);
            // The timer restarts on each frame without a tracked finger, so it counts from
            // pick-up.
            m_currentTime = 0;
        }
        else
        {
            if (touches.Exists(t => t.fingerId == m_currentFingerId))
            {
                Touch currentFinger = touches.Find(t => t.fingerId == m_currentFingerId);
                if (currentFinger.phase == TouchPhase.Ended || currentFinger.phase == TouchPhase.Canceled)
                {
                    m_currentFingerId = -1;
                    // Example: a release after 0.2 s, 80 px from the start, sends Charge with the
                    // unit direction; a release after 0.2 s within 30 px sends OneFullJump; a
                    // release after 0.5 s sends nothing.
                    if (m_currentTime < SWIPE_TIME_THRESHOLD)
                    {
                        Vector2 position = currentFinger.position;
                        if (Vector3.Distance(position, m_centerPos) >= MIN_POS_DELTA)
                        {
                            Vector2 direction = (position - m_centerPos).normalized;
                            if (SignalManager.Charge != null)
                            {
                                SignalManager.Charge(direction);
                            }
                        }
                        else
                        {
                            if (SignalManager.OneFullJump != null)
                            {
                                SignalManager.OneFullJump();
                            }
                        }
                    }
                }
                else
                {
                    // Example: a 4 px drag right gives speed 0.4 toward 1; a 25 px drag left
                    // clamps to speed 1 toward -1; no offset sends -1 with speed 0.
                    float speedPercent = (currentFinger.position.x - m_centerPos.x) / MAX_HORIZONTAL_DIS;
                    int direction = speedPercent > 0 ? 1 : -1;
                    speedPercent = Mathf.Clamp(Mathf.Abs(speedPercent), 0.0f, 1f);
                    if (SignalManager.HorizontalMovement != null)
                    {
                        SignalManager.HorizontalMovement(direction, speedPercent);
                    }

                    // Detect if there is other fingers jump
                    foreach (Touch t in touches)
                    {
                        // Any other finger touching down triggers one full jump, at most once per
                        // frame.
                        if (t.fingerId == m_currentFingerId)
                        {
                            continue;
                        }
                        else if (t.phase == TouchPhase.Began)
                        {
                            if (SignalManager.OneFullJump != null)
                            {
                                SignalManager.OneFullJump();
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                // The tracked finger vanished from the touch list without an end phase.
                m_currentFingerId = -1;
            }
            // Runs on every frame a finger is tracked, including the frame it is released or lost.
            m_currentTime += Time.deltaTime;
        }
        
    }

    /// <summary>
    /// Movement works as in SwipeDrag, but the moving finger must start in the left half of the
    /// screen. Any other active finger in the right half starts a jump on its first frame and sends
    /// vertical movement afterwards, with at most one such signal per frame.
    /// </summary>
    private void DPadScheme()
    {
        List<Touch> touches = new List<Touch>(Input.touches);

        // when all finger released
        if (m_currentFingerId < 0)
        {
            // Pad area
            GetNewFinger(touches, 0f, 0.5f);
        }
        // when the current fingerState not end
        // Check control scheme, each finger will control either horizontal or vertical movement
        else if (touches.Exists(t => t.fingerId == m_currentFingerId))
        {
            Touch currentFinger = touches.Find(t => t.fingerId == m_currentFingerId);
            if (currentFinger.phase == TouchPhase.Ended || currentFinger.phase == TouchPhase.Canceled)
            {
                m_currentFingerId = -1;
            }
            else
            {
                float speedPercent = (currentFinger.position.x - m_centerPos.x) / MAX_HORIZONTAL_DIS;
                int direction = speedPercent >0 ? 1 : -1;
                speedPercent = Mathf.Clamp(Mathf.Abs(speedPercent), 0.0f, 1f);
                if (SignalManager.HorizontalMovement != null)
                {
                    SignalManager.HorizontalMovement(direction, speedPercent);
                }
            }
        }
        else
        {
            // Make fingerID not able to match
            m_currentFingerId = -1;
        }

        foreach (Touch t in touches)
        {
            if (t.position.x / Screen.width < 0.5f || t.fingerId == m_currentFingerId || t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                continue;
            }
            else
            {
                // Consider as jump action
                if (t.phase == TouchPhase.Began && SignalManager.JumpStarted != null)
                {
                    SignalManager.JumpStarted();
                }
                else
                {
                    if (SignalManager.VerticalMovement != null)
                    {
                        SignalManager.VerticalMovement();
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Any new touch performs one full jump, at most once per frame, while the gyro's z angle
    /// steers.
    /// </summary>
    private void TiltScheme()
    {
		List<Touch> touches = new List<Touch>(Input.touches);
		foreach (Touch t in touches)
		{
			if (t.phase == TouchPhase.Began)
			{
				if (SignalManager.OneFullJump != null)
				{
                    SignalManager.OneFullJump();
				}

				break;
			}
		}

        float angle = Input.gyro.attitude.eulerAngles.z;
        // eulerAngles.z lies in [0, 360). From 95 up, speed is (angle - 95) / 25 toward -1, so
        // 107.5 gives 0.5, and 120 or more, up to 360, gives 1.
        if (angle >= 90 + BUFFER_ANGLE)
        {
            float speedPercent = (angle - 90 - BUFFER_ANGLE) / (MAX_ANGLE - 90 - BUFFER_ANGLE);
            speedPercent = Mathf.Clamp(speedPercent, 0, 1);
            if (SignalManager.HorizontalMovement != null)
            {
                SignalManager.HorizontalMovement(-1, speedPercent);
            }
        }
        else if (angle <= 90 - BUFFER_ANGLE)
        {
            // Below 85, speed is (85 - angle) / 25 toward 1, so 72.5 gives 0.5 and 60 or less
            // gives 1; between 85 and 95 nothing is sent.
            float speedPercent = (90 - BUFFER_ANGLE - angle) / (90 - BUFFER_ANGLE - MIN_ANGLE);
            speedPercent = Mathf.Clamp(speedPercent, 0, 1);
            if (SignalManager.HorizontalMovement != null)
            {
                SignalManager.HorizontalMovement(1, speedPercent);
            }
        }
    }

    /// <summary>
    /// Only touches whose position, as a fraction of screen width and height, lies inside the given
    /// bounds are considered; the defaults leave them unbounded. The first touch that just began
    /// wins at once. Otherwise the Moved or Stationary touch nearest the last m_centerPos is
    /// chosen, and ended or cancelled touches are never picked.
    /// </summary>
    private void GetNewFinger(List<Touch> touches, float minX = float.MinValue, float maxX = float.MaxValue, float minY = float.MinValue, float maxY = float.MaxValue)
    {
        float minDist = float.MaxValue;
        Touch t = new Touch();
        bool validTouch = false;
        foreach(Touch touch in touches)
        {
            if(touch.position.x / Screen.width < minX || touch.position.x / Screen.width > maxX)
            {
                continue;
            }
            if (touch.position.y / Screen.height < minY || touch.position.y / Screen.height > maxY)
            {
                continue;
            }
            if (touch.phase == TouchPhase.Began)
            {
                t = touch;
                validTouch = true;
                break;
            }
            else
            {
                if (touch.phase != TouchPhase.Moved && touch.phase != TouchPhase.Stationary)
                {
                    continue;
                }
                if (Vector2.Distance(touch.position, m_centerPos) < minDist)
                {
                    t = touch;
                    validTouch = true;
                    minDist = Vector2.Distance(touch.position, m_centerPos);
                }
            }
        }

        // With no match the tracked id is left unchanged, normally -1, so the search repeats on
        // the next frame.
        if (validTouch)
        {
            m_currentFingerId = t.fingerId;
            m_centerPos = t.position;
        }
    }
}
