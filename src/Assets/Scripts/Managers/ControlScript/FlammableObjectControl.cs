using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class FlammableObjectControl : MonoBehaviour
{
    #region Const
    public const float EPS = 1e-6f;                     // Epsilon
    public const float MIN_MASS = 20.0f;                // Lighter objects will float slowly downwards.
    public const float MAX_MASS = 280.0f;               // Mass of the heaviest objects.
    public const float MAX_JUMP_TIME = 0.2f;            // Time interval for each jump.
    public const float MIN_JUMP_SPEED_RATIO = 0.5f;     // If the object is too heavy, the jump speed will be limited.
    public const float SPEED_SCALE_PENALTY = 0.2f;      // The difference between the scale of objects and their assets' (except for NotFlammableObjects).
    public const float DEFAULT_GRAVITY = 0.7f;          // The default gravity scale for every (FLAMMABLE) object. (exclude UFO & time machine).
    public const float GRAVITY_SCALE_PENALTY = 0.3f;    // The difference between the scale of objects and their assets' (in gravity scale)
    public const float COMBO_TIME_THRESHOLD = 0.8f;     // Threshold of combo time, the time in which all objects are free-falling freely.
    public const int SCALEUP_TEMP_RESET = 0;            // The temperature of the environment when the avatar traveled to a larger scale.
    public const int ALL_LOCK = 255;                    // The MovementLock for the environment.
    #endregion

    #region States
    // This determine how the the object should react.
    // It may response differently when standing on the ground or free-falling.
    public FlammableModel FlammableInfo;
    /// <summary>
    /// Starts true, so the first Update applies the initial state and only a later Update can put
    /// the body to sleep.
    /// </summary>
    private bool m_isStateUpdated = true;
    [SerializeField]
    private FlammableStates m_currentState;
    private FlammableStates m_lastCheckState;
    public FlammableStates CurrentState
    {
        get
        {
            return this.m_currentState;
        }
        // Also syncs m_lastCheckState, so the change check in CheckObjectState only catches writes
        // that bypass this setter, such as the serialized field. The flag makes the next Update
        // reapply physics, sprite and manager state.
        set
        {
            this.m_isStateUpdated = true;
            this.m_currentState = value;
            this.m_lastCheckState = value;
        }
    }
    #endregion

    #region Effects
    public GameObject burstFlame;
    public GameObject explosionSprite;
    public GameObject sparkFlame;
    #endregion

    #region Sprites
    // Sprite will change according to its state.
    // However, not all of them own these two sprites.
    // For some objects, they might only have one sprite.
    // In this case, the sprite will be fixed in spite of the states.
    public Sprite FlammableSprite;      // The sprite which executes flammable state.
    public Sprite NotFlammableSprite;   // The sprite which executes nonflammable state. (fix/kinematic)
    public Sprite OnFireSprite;
    private Sprite m_flammableSprite;   // Input assigner.
    private Sprite m_notFlammableSprite;// Input assigner.
    #endregion

    #region Components
    private Rigidbody2D m_rigidbody2d;
    private SpriteRenderer m_spriteRenderer;
    private FireParticleControl m_fireControl;  // The fire attatched to the object.
    private Vector3 m_defaultScale;  // The default scale of the object, including all the baby objects.
    private int m_objectScale;
    public int ObjectScale
    {
        get
        {
            return this.m_objectScale;
        }
    }
    #endregion

    #region Collision
    private float m_rollCostAngleVelThresh = 90f;     // Roll may cost some fuel if rotating too fast.
    private bool m_isOnGround;          // Is the object touching the ground?
    private bool m_isSlice;             // Is the object contacting the environment?
    private List<ContactPoint2D> m_contactPoints;   // Remember all contact points in a colliding process.
    private int m_currentFuel;          // For score-counting. We add this because we don't need to affect all of objects when burning.
    public int CurrentFuel
    {
        get
        {
            return this.m_currentFuel;
        }
        set
        {
            this.m_currentFuel = Mathf.Max(0, value);
        }
    }
    #endregion

    #region Movements
    private bool m_horizontalUpdate;    // Avoid moving forever, cleared after fixedUpdate.
    private int m_hMoveDirec;           // If -1, roll/slide towards left.
    private float m_hSpeedPercent;      // [0,1],how fast the object is moving.
    private bool m_verticalUpdate;      // Avoid jumping forever, cleared after fixedUpdate.
    private bool m_oneFullJump;         // Whether jump the full charged amount in one frame?
    private bool m_charge;              // Whether jump with charged direction?
    private int m_maxJumpTimes = 88;    // Using magic number for configure file (no use).
    private float m_jumpingTimer;       // The time that the object can stay in the air before jumping again.
    private int m_jumpCounter;          // How many times the object has jumped.
    private Vector2 m_jumpDirection;    // Jump direction in charge.
    public float JumpSpeed = -1.0f;     // (-1) mean no changed.
    public float RollSpeed = -1.0f;
    public float SlideSpeed = -1.0f;
    public float SpaceChargeSpeed = -1.0f;
    private float m_jumpSpeed = 6.5f;   // The y-axis velocity when jump.
    private float m_rollSpeed = 300f;   // This is a coefficient.
    private float m_slideSpeed = 1.75f; // This is an addition to velocity.
    private float m_spaceChargeSpeed = 200f;
    public float GravityScaleTweak = 1f;
    public enum MovementType
    {
        Jump = 0,
        Roll = 1,
        Slide = 2
    }
    [HideInInspector]
    public int MovementLock=0; // A bit mask for locking behaviors.
    #endregion

    #region Temperature
    public int FuelCostPerSecond = 50;  // Burning speed, affected by scales of the environment.
    public int RollFuelCost = 75;       // Cost when rolling too fast.
    public int JumpFuelCost = 300;      // Cost when jump.
    public FlammabilityTier TempThreshold; // Temperature threshold of automatical burning.
    private FlammableStates m_nonFlammableState = FlammableStates.NOTFLAMMABLE; // The state to return to when it cools down.
    /// <summary>
    /// Keyed by the enum name, so renaming a tier breaks the lookup in CheckTemp.
    /// </summary>
    public static readonly Dictionary<String, int> TempThresholds = new Dictionary<string, int>
    {
        { FlammabilityTier.TIER1.ToString(), 0 },
        { FlammabilityTier.TIER2.ToString(), 5 },
        { FlammabilityTier.TIER3.ToString(), 40},
        { FlammabilityTier.TIER4.ToString(), 80},
        { FlammabilityTier.TIER5.ToString(), 160 }
    };
    #endregion

    #region Scale Transition
    public bool IsTriggerNextScale = false; // Indicates that Scale property should be released one level lower manually.
    #endregion

    #region Optimization
    private bool m_hasPutToSleep = false;
    public bool IsStartAsleep = true;   // Some objects may be needed to not start sleep, such as UFO and time machine.
    #endregion

    #region Sound
    public bool IsActualSize;
    public bool HasSpecialSound;
    public ObjectSoundName SpecialSound;
    #endregion

    #region Collider Related
    private bool m_isColliding = false;
    private float m_collidingTime = 0.0f;
    private List<AutoBehavior> m_autoBehaviors;
    #endregion

    #region Awake
    private void Awake() {
        // Components initialization.
        this.m_rigidbody2d = GetComponent<Rigidbody2D>();
        this.m_spriteRenderer = GetComponent<SpriteRenderer>();
        this.m_flammableSprite = this.FlammableSprite != null ? this.FlammableSprite : this.m_spriteRenderer.sprite;
        this.m_notFlammableSprite = this.NotFlammableSprite;
        this.m_fireControl = GetComponent<FireParticleControl>();
        this.m_defaultScale = this.transform.localScale;

        // Auto Behavior
        this.m_autoBehaviors = new List<AutoBehavior>(this.GetComponentsInChildren<AutoBehavior>());

        // Pre-process
        this.m_contactPoints = new List<ContactPoint2D>();
        this.m_isOnGround = true;
        this.m_isSlice = false;
        this.m_horizontalUpdate = false;
        this.m_verticalUpdate = false;
        this.m_oneFullJump = false;
        this.m_charge = false;
        // Any value above MAX_JUMP_TIME means no jump is in progress. Update stops advancing the
        // timer beyond that point.
        this.m_jumpingTimer = MAX_JUMP_TIME + 1.0f;
        this.m_jumpCounter = 0;     // Reset the jump counter.
        this.m_jumpDirection = Vector2.up;

        // Override the default values if set.
        if(this.JumpSpeed >= 0)
            this.m_jumpSpeed = JumpSpeed;
        if(this.RollSpeed >= 0)
            this.m_rollSpeed = RollSpeed;
        if(this.SlideSpeed >= 0)
            this.m_slideSpeed = SlideSpeed;
        if(this.SpaceChargeSpeed >= 0)
            this.m_spaceChargeSpeed = SpaceChargeSpeed;
        // Writes the effective speeds back, so -1 is no longer visible after Awake.
        this.JumpSpeed = this.m_jumpSpeed;
        this.RollSpeed = this.m_rollSpeed;
        this.SlideSpeed = this.m_slideSpeed;
        this.SpaceChargeSpeed = this.m_spaceChargeSpeed;

        // Initialize fuel even if the game hasn't start.
        this.CurrentFuel = 0;
        // Objects placed already on fire add their price and fuel at load.
        if(this.CurrentState.Equals(FlammableStates.ONFIRE)) {
            SingletonBehavior<ScoreManager>.Instance.ChangeScore(this.FlammableInfo.Price);
            SingletonBehavior<FlammableManager>.Instance.ChangeFuel(this.FlammableInfo.Fuel);
            this.CurrentFuel = this.FlammableInfo.Fuel;
        }
    }
    #endregion

    #region Initialization
    [ContextMenu("Update Scale")]
    private void Start() {
        // Scale Initialization.
        this.m_objectScale = (int)(this.FlammableInfo.Scale != 0 ? this.FlammableInfo.Scale : SingletonBehavior<ScaleManager>.Instance.CurrentScale);
        // Change the scale of the object.
        if(!this.IsActualSize)
            this.transform.localScale = this.m_defaultScale * this.m_objectScale;
        // A parent object belongs to the next scale.
        if(this.IsTriggerNextScale)
            this.m_objectScale = (int)ScaleManager.GetNextScale((WorldScales)this.m_objectScale);

        // Physics Init. -- Dependent on the scale of the object.
        this.m_rigidbody2d.mass = MIN_MASS + (MAX_MASS - MIN_MASS) * this.FlammableInfo.Mass / 100f;
        this.m_rigidbody2d.gravityScale = DEFAULT_GRAVITY * this.m_objectScale;
        this.m_rigidbody2d.gravityScale = this.ApplyScalePenalty(this.m_rigidbody2d.gravityScale, (WorldScales)this.m_objectScale, GRAVITY_SCALE_PENALTY);
        this.m_rigidbody2d.gravityScale = this.m_rigidbody2d.gravityScale*this.GravityScaleTweak;

        // Extinguish the baby objects which are larger than current scale.
        if(this.FlammableInfo.Scale != 0 && SingletonBehavior<ScaleManager>.Instance.CurrentScale > this.FlammableInfo.Scale) {
            this.CurrentState = FlammableStates.BURNOUT;
        }
    }
    #endregion

    #region Rigidbody Sleep
    [ContextMenu("Sleep")]
    private void Sleep() {
        this.m_rigidbody2d.Sleep();
    }
    #endregion

    #region Signal Events
    private void OnEnable() {
        // Removing before adding keeps a single subscription. Removing a handler that was never
        // added is a no-op.
        SignalManager.HorizontalMovement -= this.OnHorizontalMove;
        SignalManager.HorizontalMovement += this.OnHorizontalMove;
        SignalManager.VerticalMovement -= this.OnVerticalMove;
        SignalManager.VerticalMovement += this.OnVerticalMove;
        SignalManager.JumpStarted -= this.OnJumpStarted;
        SignalManager.JumpStarted += this.OnJumpStarted;
        SignalManager.OneFullJump -= this.OnOneFullJump;
        SignalManager.OneFullJump += this.OnOneFullJump;
        SignalManager.Charge -= this.OnCharge;
        SignalManager.Charge += this.OnCharge;
    }
    private void OnDisable() {
        SignalManager.HorizontalMovement -= this.OnHorizontalMove;
        SignalManager.VerticalMovement -= this.OnVerticalMove;
        SignalManager.JumpStarted -= this.OnJumpStarted;
        SignalManager.OneFullJump -= this.OnOneFullJump;
        SignalManager.Charge -= this.OnCharge;
    }
    #endregion

    #region Fixed Update
    private void FixedUpdate() {
        if(this.CurrentState.Equals(FlammableStates.ONFIRE)) {
            this.CheckOnGround();               // Find the state of the ground and remember it.
            this.UpdateMovement();              // Before clearing the update state.
        }
        // Contacts and input are cleared after movement runs, so each input flag drives exactly
        // one physics step. Reordering these lines would drop or repeat input.
        this.ResetContacts();
        this.ResetInput();
    }
    #endregion

    #region Update
    private void Update() {
        this.CheckObjectState();
        if(this.m_jumpingTimer <= MAX_JUMP_TIME)
            this.m_jumpingTimer += Time.deltaTime;
        this.CheckTemp();
    }
    #endregion

    #region LoseFuel Coroutine
    private IEnumerator LoseFuelByTime() {
        while(true) {
            yield return new WaitForSeconds(1.0f);
            if(this.CurrentState.Equals(FlammableStates.ONFIRE))
                this.ChangeFuel(FuelCostPerSecond);
            else
                break;
        }
    }
    #endregion

    #region Horizontal and Vertical Events
    private void OnHorizontalMove(int direc, float speedPercent) {
        if(!this.CurrentState.Equals(FlammableStates.ONFIRE)) return;
        this.m_horizontalUpdate = true;
        this.m_hMoveDirec = direc;
        this.m_hSpeedPercent = Mathf.Clamp(speedPercent, 0.0f, 1.0f);
    }

    private void OnJumpStarted() {
        if(!this.CurrentState.Equals(FlammableStates.ONFIRE)) return;
        this.m_oneFullJump = false;
        this.m_charge = false;
        this.m_jumpDirection = Vector2.up;
        // m_jumpCounter resets only on ground contact. Once the limit is hit, the timer is pushed
        // past MAX_JUMP_TIME so Jump does nothing.
        if(this.m_jumpCounter < this.m_maxJumpTimes) {
            ++this.m_jumpCounter;
            this.m_jumpingTimer = 0.0f;
            this.m_verticalUpdate = true;
            if(SingletonBehavior<AudioManager>.Instance!=null)
                SingletonBehavior<AudioManager>.Instance.PlayJumpSound(rigidbody2D.mass, (WorldScales)this.m_objectScale);
        } else {
            this.m_jumpingTimer = MAX_JUMP_TIME + 1.0f;
        }
    }

    private void OnVerticalMove() {
        if(!this.CurrentState.Equals(FlammableStates.ONFIRE)) return;
        this.m_verticalUpdate = true;
    }

    private void OnOneFullJump() {
        if(!this.CurrentState.Equals(FlammableStates.ONFIRE)) return;
        // OnJumpStarted resets the jump flags and direction, so the flags must be set after
        // calling it.
        this.OnJumpStarted();
        this.m_oneFullJump = true;
    }
    private void OnCharge(Vector2 direc) {
        if(!this.CurrentState.Equals(FlammableStates.ONFIRE)) return;
        this.OnJumpStarted();
        this.m_oneFullJump = true;
        this.m_charge = true;
        this.m_jumpDirection = direc.normalized;
    }
    #endregion

    #region CheckObjectState
    private void CheckObjectState() {
        // Last State.
        if(this.m_lastCheckState != this.CurrentState) {
            this.m_lastCheckState = this.CurrentState;
            this.m_isStateUpdated = true;
        }

        // Optimize.
        if(!this.m_isStateUpdated && !this.m_hasPutToSleep && IsStartAsleep) {
            this.Sleep();
            this.m_hasPutToSleep = true;
        }

        // When the state of the object is updated.
        if(this.m_isStateUpdated) {
            // Physics.
            if(this.CurrentState.Equals(FlammableStates.NOTFLAMMABLE_KINEMATIC))
                m_rigidbody2d.isKinematic = true;
            else if(this.CurrentState.Equals(FlammableStates.ONFIRE) || this.CurrentState.Equals(FlammableStates.BURNOUT))
                m_rigidbody2d.isKinematic = false;
            m_rigidbody2d.fixedAngle = this.CurrentState.Equals(FlammableStates.NOTFLAMMABLE_FIX);
            m_rigidbody2d.sleepMode = this.CurrentState.Equals(FlammableStates.ONFIRE) ? RigidbodySleepMode2D.NeverSleep : RigidbodySleepMode2D.StartAsleep;

            // Make up.
            m_spriteRenderer.sprite = (this.CurrentState.Equals(FlammableStates.FLAMMABLE) || this.CurrentState.Equals(FlammableStates.ONFIRE)) ?
                this.m_flammableSprite : this.m_notFlammableSprite;
            if(this.OnFireSprite != null && this.CurrentState.Equals(FlammableStates.ONFIRE))
                this.m_spriteRenderer.sprite = this.OnFireSprite;

            // Burn.
            // stop and then start the coroutine to avoid the situation that
            // the coroutine restarts when fire putoff.
            if(this.CurrentState.Equals(FlammableStates.ONFIRE)) {
                // Restarting resets the one-second tick. Stopping by name only works because the
                // coroutine is started by name. The coroutine ends on its own once the state
                // leaves ONFIRE.
                this.StopCoroutine("LoseFuelByTime");
                this.StartCoroutine("LoseFuelByTime");
            }

            // Update Auto Behavior state.
            if(this.CurrentState.Equals(FlammableStates.ONFIRE) || this.CurrentState.Equals(FlammableStates.BURNOUT)) {
                this.CheckAutoBehaviors(AutoBehavior.StopType.OnFire);
            }

            // Update fire visibility.
            if(this.m_fireControl != null) {
                this.m_fireControl.SetActiveFireParticle(this.CurrentState.Equals(FlammableStates.ONFIRE), this.m_objectScale);
            }

            // Notify FlammableManager.
            SingletonBehavior<FlammableManager>.Instance.UpdateOnFireObject(this, this.CurrentState.Equals(FlammableStates.ONFIRE));
            SingletonBehavior<FlammableManager>.Instance.UpdateFlammableObject(this, this.CurrentState.Equals(FlammableStates.FLAMMABLE));
            // Every state other than FLAMMABLE and ONFIRE, BURNOUT included, counts as
            // non-flammable for the manager.
            SingletonBehavior<FlammableManager>.Instance.UpdateNonFlammableObject(this, !this.CurrentState.Equals(FlammableStates.FLAMMABLE) && !this.CurrentState.Equals(FlammableStates.ONFIRE));

            // Trigger the next-scale trigger if the object is the current scale's parent.
            if(this.CurrentState.Equals(FlammableStates.ONFIRE) && this.FlammableInfo.Scale != 0) {
                // If IsTrigger is true, the current scale property should be subtracted one level.
                // Especially for the environments that are middle-level in the map.
                WorldScales triggerScale = this.IsTriggerNextScale ? ScaleManager.GetNextScale(this.FlammableInfo.Scale) : this.FlammableInfo.Scale;
                // The explosion only plays when the world scale actually changes. CurrentScale is
                // still assigned on every ONFIRE update.
                bool hasChangedScale = this.IsTriggerNextScale && !(SingletonBehavior<ScaleManager>.Instance.CurrentScale == triggerScale);
                if(hasChangedScale && this.explosionSprite != null) {
                    GameObject explosion = Instantiate(this.explosionSprite, this.transform.position, this.transform.rotation) as GameObject;
                    explosion.transform.parent = this.transform;
                }
                SingletonBehavior<ScaleManager>.Instance.CurrentScale = triggerScale;
            }

            // Make the state not updated anymore.
            this.m_isStateUpdated = false;
        }
    }
    #endregion

    #region CheckTemp
    private void CheckTemp() {
        // Automatic burning by the tier's temperature threshold.
        if(TempThresholds[this.TempThreshold.ToString()] > 0) {
            if(SingletonBehavior<TemperatureManager>.Instance.CurrentTemp >= TempThresholds[this.TempThreshold.ToString()]) {
                if(IsNonFlammable(this.CurrentState)) {
                    // Remembers which of the three non-flammable variants to return to when the
                    // temperature drops. ONFIRE and BURNOUT are never changed here.
                    this.m_nonFlammableState = this.CurrentState;
                    this.CurrentState = FlammableStates.FLAMMABLE;
                    SingletonBehavior<FlammableManager>.Instance.UpdateNonFlammableObject(this, false);
                    SingletonBehavior<FlammableManager>.Instance.UpdateFlammableObject(this, true);
                }
            } else if(IsFlammable(this.CurrentState)) {
                this.CurrentState = this.m_nonFlammableState;
                SingletonBehavior<FlammableManager>.Instance.UpdateFlammableObject(this, false);
                SingletonBehavior<FlammableManager>.Instance.UpdateNonFlammableObject(this, true);
            }
        }

        // The parent of the current scale burns only at the maximum temperature.
        if(this.IsTriggerNextScale && this.FlammableInfo.Scale == SingletonBehavior<ScaleManager>.Instance.CurrentScale) {
            if(SingletonBehavior<TemperatureManager>.Instance.CurrentTemp >= SingletonBehavior<TemperatureManager>.Instance.MaxTemp) {
                if(IsNonFlammable(this.CurrentState)) {
                    this.m_nonFlammableState = this.CurrentState;
                    this.CurrentState = FlammableStates.FLAMMABLE;
                    SingletonBehavior<FlammableManager>.Instance.UpdateNonFlammableObject(this, false);
                    SingletonBehavior<FlammableManager>.Instance.UpdateFlammableObject(this, true);
                }
            } else if(IsFlammable(this.CurrentState)) {
                this.CurrentState = this.m_nonFlammableState;
                SingletonBehavior<FlammableManager>.Instance.UpdateFlammableObject(this, false);
                SingletonBehavior<FlammableManager>.Instance.UpdateNonFlammableObject(this, true);
            }
        }
    }
    #endregion

    #region CheckOnGround
    private void CheckOnGround() {
        // Reads the contacts that the collision callbacks stored during the previous physics step.
        // FixedUpdate clears them again right after.
        this.m_isOnGround = false;
        if(this.m_contactPoints != null && this.m_contactPoints.Count > 0) {
            List<Vector2> groundPoints = new List<Vector2>();
            foreach(ContactPoint2D contact in this.m_contactPoints) {
                if(contact.collider == null || contact.otherCollider == null)
                    continue;
                Collider2D selfCollider = contact.collider.gameObject.Equals(this.gameObject) ? contact.collider : contact.otherCollider;
                Vector2 toCenter = new Vector2(selfCollider.bounds.center.x, selfCollider.bounds.center.y) - contact.point;
                Vector2 normal = contact.normal;
                // Make the normal point towards the object itself.
                if(toCenter.x * normal.x + toCenter.y * normal.y < -EPS)
                    normal *= -1f;
                // After the flip the normal points into this object, so a positive y means the
                // contact lies below it. Any such contact counts as ground and resets the jump
                // counter.
                if(normal.y > EPS)
                    groundPoints.Add(contact.point);
            }
            if(groundPoints.Count > 0) {
                this.m_isOnGround = true;
                this.m_jumpCounter = 0;
            }
        }
        // m_contactPoints is created in Awake, so it is never null here.
        if(this.m_contactPoints.Count == 0)
            this.m_isColliding = false;
        else
            this.m_isColliding = true;
    }
    #endregion

    #region Movements
    private void UpdateMovement() {
        bool isInSpace = SingletonBehavior<ScaleManager>.Instance.IsInSpace;
        // Horizontal Movements.
        if(this.m_horizontalUpdate) {
            // Rolls only on the ground and outside space. Slides are allowed in space, or once
            // m_isSlice has been set by releasing horizontal input or by jumping.
            if(this.m_isOnGround && !this.IsLockedBehavior(MovementType.Roll) && !isInSpace) {
                this.Roll(this.m_hMoveDirec, this.m_hSpeedPercent);
                this.m_isSlice = false;
            } else if(this.m_isSlice || isInSpace) {
                if(!this.IsLockedBehavior(MovementType.Slide)) {
                    this.Slide(this.m_hMoveDirec, this.m_hSpeedPercent);
                }
            }
        } else {
            // Release the locker of horizontal movements.
            this.m_isSlice = true;
        }

        // Vertical Movements.
        if(this.m_verticalUpdate && !this.IsLockedBehavior(MovementType.Jump) && !isInSpace) {
            this.Jump();
            this.m_isSlice = true;
        }

        // Space traveling.
        if(isInSpace && this.m_rigidbody2d != null && !SingletonBehavior<SpaceManager>.Instance.IsStopping) {
            // In space, vertical velocity is forced to m_spaceChargeSpeed on every step unless
            // SpaceManager reports stopping.
            Vector3 vel = this.m_rigidbody2d.velocity;
            vel.y = this.m_spaceChargeSpeed;
            this.m_rigidbody2d.velocity = vel;
        }
    }
    #endregion

    #region UpdateConfirmation
    private void ResetContacts() {
        if(this.m_contactPoints != null && this.m_contactPoints.Count > 0)
            this.m_contactPoints.Clear();
    }
    private void ResetInput() {
        this.m_horizontalUpdate = false;
        // A full jump keeps m_verticalUpdate set across steps until Jump clears m_oneFullJump once
        // the timer passes MAX_JUMP_TIME.
        if(!this.m_oneFullJump)
            this.m_verticalUpdate = false;
    }
    #endregion

    #region Jump
    /// <summary>
    /// Runs on every physics step while m_verticalUpdate stays set and the timer is below
    /// MAX_JUMP_TIME, so velocity is reapplied and fuel is charged per step, not once per jump.
    /// </summary>
    private void Jump() {
        if(this.m_jumpingTimer < MAX_JUMP_TIME) {
            // Limit the jump speed for heavier objects.
            float speed = this.m_jumpSpeed;
            // Linear slowdown by mass, from 1.0 at MIN_MASS down to MIN_JUMP_SPEED_RATIO at
            // MAX_MASS. Mass is set in Start as 20 + 260 * FlammableInfo.Mass / 100, so Mass 50
            // gives 150 and a factor of 1 - 0.5 * 0.5 = 0.75.
            speed *= 1.0f - (this.m_rigidbody2d.mass - MIN_MASS) / (MAX_MASS - MIN_MASS) * (1 - MIN_JUMP_SPEED_RATIO);

            // Jump discrete.
            speed *= this.m_objectScale;
            // The jump grows with the square root of the time held. At 0.05 s this is sqrt(0.25) =
            // 0.5, and near MAX_JUMP_TIME it approaches 1. The fixed sqrt(0.4) that follows caps a
            // full jump at about 0.63 of the scaled speed.
            speed *= Mathf.Sqrt(this.m_jumpingTimer / MAX_JUMP_TIME);
            speed *= Mathf.Sqrt(0.4f);
            speed = this.ApplyScalePenalty(speed, (WorldScales)this.m_objectScale, SPEED_SCALE_PENALTY);
            Vector2 curVel = this.m_rigidbody2d.velocity;
            // The horizontal part reuses the slide speed with |x| as the percent. It is applied
            // only to charged jumps.
            Vector2 jumpDirVel = new Vector2(this.GetSlideSpeed(this.m_jumpDirection.x >= .0f ? 1 : -1, Mathf.Abs(m_jumpDirection.x)),
                speed * (this.m_jumpDirection.y >= .0f ? 1 : -1));
            if(this.m_charge) { // charged jumping.
                if(jumpDirVel.x * curVel.x <= .0f || Mathf.Abs(jumpDirVel.x) > Mathf.Abs(curVel.x))
                    curVel.x = jumpDirVel.x;
            }
            // A jump only replaces the current velocity when it points the other way or is faster,
            // so it never slows an object already moving that way faster.
            if(jumpDirVel.y * curVel.y <= .0f || Mathf.Abs(jumpDirVel.y) > Mathf.Abs(curVel.y))
                curVel.y = jumpDirVel.y;
            this.m_rigidbody2d.velocity = curVel;
            if(SingletonBehavior<FlammableManager>.Instance.CurrentFuel > this.JumpFuelCost)
                this.ChangeFuel(this.JumpFuelCost);
            else
                // if there's no fuel left, while still jumping, extinguish the object once.
                // there might be a better way to extinguish the object.
                this.ChangeFuel(this.JumpFuelCost+1);

            // Switch: burst flame
            if(this.burstFlame != null) {
                GameObject flameObject = Instantiate(this.burstFlame, this.transform.position, this.transform.rotation) as GameObject;
                flameObject.transform.parent = this.transform;
                FireParticleControl instantiateFlame = flameObject.GetComponent<FireParticleControl>();
                if(instantiateFlame != null)
                    instantiateFlame.SetActiveFireParticle(true, this.m_objectScale);
            }
        } else {
            // Reset the state of jump forced.
            this.m_oneFullJump = false;
            this.m_charge = false;
        }
    }
    #endregion

    #region Roll
    private void Roll(int direc, float speedPercent) {
        // Torque grows with sqrt(mass), scale, half-width and input. For example, mass 100, scale
        // 1, extents.x 0.5, full input and 300 give 10 * 0.5 * 300 = 1500.
        float rollOmega = Mathf.Sqrt(this.m_rigidbody2d.mass) * this.m_objectScale *
            this.m_spriteRenderer.bounds.extents.x * speedPercent * this.m_rollSpeed;
        // To determine if the angular velocity is too fast, we can simply compare its product to overcome directions.
        if(this.m_rigidbody2d.angularVelocity * direc > -180) {
            this.m_rigidbody2d.AddTorque(-rollOmega * direc);
            // Above 90 deg/s the roll cost is charged on every physics step.
            if(this.m_rigidbody2d.angularVelocity * direc < -this.m_rollCostAngleVelThresh)
                this.ChangeFuel(this.RollFuelCost);
        }
    }
    #endregion

    #region Slide
    private void Slide(int direc, float speedPercent) {
        Vector2 curVel = this.m_rigidbody2d.velocity;
        float moveVel = this.GetSlideSpeed(direc, speedPercent);
        // Pushes only to speed up in the same direction. A reversal with more than half input
        // snaps to the new speed, and a weaker one adds half as braking. Zero input leaves
        // velocity unchanged.
        if(moveVel * curVel.x >= .0f && Mathf.Abs(moveVel) > Mathf.Abs(curVel.x))
            // Normal situation, but only push when rolling faster.
            curVel.x = moveVel;
        else if(moveVel * curVel.x < .0f && speedPercent > .5f)
            curVel.x = moveVel;
        else if(moveVel * curVel.x < .0f)
            // When the avatar slides in the reversed direction, we can make him brake faster.
            curVel.x += moveVel / 2;
        this.m_rigidbody2d.velocity = curVel;
    }
    private float GetSlideSpeed(int direc, float speedPercent) {
        // For example, scale 1 at the first scale with full input gives 1.75 units/s.
        float rtnSpeed = direc * this.m_slideSpeed * this.m_objectScale * speedPercent;
        rtnSpeed = this.ApplyScalePenalty(rtnSpeed, (WorldScales)this.m_objectScale, SPEED_SCALE_PENALTY);
        return rtnSpeed;
    }
    /// <summary>
    /// Multiplies by (1 - penalty) once for every step down to the first scale, which is where
    /// GetPreviousScale returns its own input. For example, two steps up with penalty 0.2 gives 0.8
    /// * 0.8 = 0.64 of the value. The loop ends only because GetPreviousScale settles on a fixed
    /// point.
    /// </summary>
    private float ApplyScalePenalty(float appliedValue, WorldScales currentScale, float penalty) {
        while(true) {
            WorldScales lastScale = ScaleManager.GetPreviousScale(currentScale);
            if(currentScale != lastScale)
                appliedValue *= (1.0f - penalty);
            else
                break;
            currentScale = lastScale;
        }
        return appliedValue;
    }
    #endregion

    #region ChangeFuel
    public void ChangeFuel(int delta) {
        this.CurrentFuel -= delta;
        // The local fuel floors at zero in the CurrentFuel setter, but the FlammableManager pool
        // always moves by the full delta, so the two totals can drift apart.
        SingletonBehavior<FlammableManager>.Instance.ChangeFuel(-delta);
    }
    #endregion

    #region Collision
    private void OnCollisionEnter2D(Collision2D col) {
        if(this.CurrentState.Equals(FlammableStates.ONFIRE))
            this.OnCollision(col);
    }
    private void OnCollisionStay2D(Collision2D col) {
        
        if(this.CurrentState.Equals(FlammableStates.ONFIRE))
            this.OnCollision(col);
        
    }

    /// <summary>
    /// This is public so other objects can forward their collisions, with extra contact points,
    /// into this object's ground check.
    /// </summary>
    public void OnCollision(Collision2D col, List<ContactPoint2D> childrenPoints = null) {
        ContactPoint2D[] points = col.contacts;
        this.m_contactPoints.AddRange(points);
        if(childrenPoints != null && childrenPoints.Count > 0)
            this.m_contactPoints.AddRange(childrenPoints);

        // Burning.
        if(!SingletonBehavior<FlammableManager>.Instance.IsGameOver && col.gameObject.tag.Equals("Flammable") && this.CurrentState.Equals(FlammableStates.ONFIRE)) {
            var parentComponent = col.gameObject.GetComponent<FlammableObjectControl>();
            // Well, parent component will be null when detecting the baby object collision.
            if(parentComponent == null) {
                // The child proxy may have a parent, if so, retrieve it. 1) the bearer is a baby, 2) the parent is also a baby.
                var babyComponent = col.gameObject.GetComponent<FlammableBabyControl>();
                if(babyComponent != null
            && babyComponent.FlammableParent != null && babyComponent.FlammableParent.enabled)
                    parentComponent = babyComponent.FlammableParent;
            }

            if(parentComponent != null && parentComponent.CurrentState.Equals(FlammableStates.FLAMMABLE)) {
                // Fire only passes to a target whose scale is at least the current world scale. A
                // lower-scale target is set to BURNOUT instead.
                if(parentComponent.ObjectScale >= (int)SingletonBehavior<ScaleManager>.Instance.CurrentScale) { // Allow transfering to the smaller object only.
                    // Burning.
                    this.ChangeFuel(this.CurrentFuel);          // fuel the native fuel to zero
                    SingletonBehavior<FlammableManager>.Instance.ChangeFuel(parentComponent.FlammableInfo.Fuel);	// fuel the new fuel
                    parentComponent.CurrentFuel = parentComponent.FlammableInfo.Fuel;	// set new native fuel
                    this.CurrentState = FlammableStates.BURNOUT;
                    this.IsTriggerNextScale = false;        // even when I have a parent, I don't want to trigger next-level scale.
                    parentComponent.CurrentState = FlammableStates.ONFIRE;
                    SingletonBehavior<ScoreManager>.Instance.ChangeScore(parentComponent.FlammableInfo.Price);

                    // Generate spark particles at collision position. (start)
                    if(this.sparkFlame != null && points != null && points.Length > 0) {
                        GameObject sparkObject = Instantiate(this.sparkFlame, points[0].point, this.transform.rotation) as GameObject;
                        sparkObject.transform.parent = this.transform;
                        FireParticleControl instantiateFlame = sparkObject.GetComponent<FireParticleControl>();
                        if(instantiateFlame != null)
                            instantiateFlame.SetActiveFireParticle(true, this.m_objectScale);
                    }
                    // Generate spark particles at collision position. (end)

                    // Sound
                    if(SingletonBehavior<AudioManager>.Instance != null) {
                        SingletonBehavior<AudioManager>.Instance.PlayEngulfSound(parentComponent.rigidbody2D.mass, (WorldScales)parentComponent.ObjectScale);
                        if(parentComponent.HasSpecialSound)
                            parentComponent.PlaySpecialSound();
                    }

                    // "Combo"
                    if(SingletonBehavior<UIManager>.Instance.DisplayFuel >= 9000f)
                        SingletonBehavior<TemperatureManager>.Instance.UpdateTemp(TemperatureManager.FULL_TEMP_DELTA);
                    else
                        SingletonBehavior<TemperatureManager>.Instance.UpdateTemp(TemperatureManager.HALF_TEMP_DELTA);

                    // If the object who set off the burning is the parent of this scale level, release all objects in that level!
                    if(parentComponent.IsTriggerNextScale && SingletonBehavior<ScaleManager>.Instance.CurrentScale == parentComponent.FlammableInfo.Scale) {
                        // Special attention: Releasing itself will trigger losefuel coroutine.
                        // Eventually, it enters a sudden death.
                        SingletonBehavior<FlammableManager>.Instance.UnflamObjects(parentComponent);
                        // Free all objects, so we should clear temperature.
                        if(SingletonBehavior<AudioManager>.Instance != null)
                            SingletonBehavior<AudioManager>.Instance.PlayExplosionSound((WorldScales)parentComponent.ObjectScale);
                        SingletonBehavior<TemperatureManager>.Instance.SetTemp(SCALEUP_TEMP_RESET);
                    }
                } else
                    parentComponent.CurrentState = FlammableStates.BURNOUT;
            }
        }
    }
    #endregion

    #region Check Auto Behaviors.
    public void CheckAutoBehaviors(AutoBehavior.StopType type) {
        foreach(AutoBehavior behavior in this.m_autoBehaviors) {
            if(type == AutoBehavior.StopType.OnFire && behavior.StopOnFire)
                behavior.IsStopped = true;
            if(type == AutoBehavior.StopType.Explosion && behavior.StopOnExplosion)
                behavior.IsStopped = true;
        }
    }
    #endregion

    #region Movement Lock Checker
    private bool IsLockedBehavior(MovementType type) {
        // The bit index is the MovementType value: Jump 1, Roll 2, Slide 4. ALL_LOCK sets every
        // bit.
        if((this.MovementLock & (1 << (int)type)) > 0)
            return true;
        return false;
    }
    #endregion

    #region State Utilities
    public static bool IsNonFlammable(FlammableStates state) {
        return state == FlammableStates.NOTFLAMMABLE || state == FlammableStates.NOTFLAMMABLE_FIX || state == FlammableStates.NOTFLAMMABLE_KINEMATIC;
    }
    public static bool IsFlammable(FlammableStates state) {
        return state == FlammableStates.FLAMMABLE;
    }
    #endregion

    #region Sound Utilities
    public void PlaySpecialSound() {
        if(SingletonBehavior<AudioManager>.Instance != null && this.HasSpecialSound)
            SingletonBehavior<AudioManager>.Instance.PlayObjectSound(this.SpecialSound.ToString());
    }
    #endregion

    #region Coroutine
    private IEnumerator BriefPause() {
        // Pauses with timeScale 0 and waits in real time, because scaled waits would never finish.
        Time.timeScale = 0.0f;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.1f));
        Time.timeScale = 1.0f;
    }
    #endregion
}
