/*
 * Launches the object upward once it is stopped. IsFlipped is true, so UpdateBehavior runs only
 * while IsStopped holds, forcing an upward y velocity until RocketTime seconds of stopped frames
 * pass. Stopping also saves the original gravity and may swap in a reduced scale. The first
 * collision after the rocket time restores gravity and, if allowed, calls DisableLock, so the mask
 * built in Awake stops setting bits and starts clearing them.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketingBehavior : AutoBehavior
{
    public bool IsUnlockMovementAfterCollision = true;

    public float RocketTime = 0.5f; //In seconds

    public float RocketSpeed = 4f;

    [SerializeField]
    private bool m_stopOnExplosion = true;

    [SerializeField]
    private bool m_stopOnFire = true;

    private bool m_isStopped;

    public List<FlammableObjectControl.MovementType> LockedMovement;

    /// <summary>
    /// A negative value keeps the body's own gravity scale while rocketing.
    /// </summary>
    public float ReducedGravityScale = -1;
    public bool ResetGravityAfterRocketing = true;
    /// <summary>
    /// Negative means the original gravity has not been captured yet; it is saved on the first stop
    /// only.
    /// </summary>
    private float m_oriGravity = -1;

    public override bool StopOnExplosion
    {
        get { return m_stopOnExplosion; }
        set { m_stopOnExplosion = value; }
    }

    public override bool StopOnFire
    {
        get { return m_stopOnFire; }
        set { m_stopOnFire = value; }
    }

    public override bool IsStopped
    {
        get { return m_isStopped; }
        set
        {
            if (!m_isStopped && value)
            {
                if (rigidbody2D != null)
                {
                    if (m_oriGravity < 0)
                    {
                        m_oriGravity = rigidbody2D.gravityScale;
                    }
                    if (ReducedGravityScale >= 0)
                    {
                        rigidbody2D.gravityScale = ReducedGravityScale;
                    }
                }
            }
            m_isStopped = value;
        }
    }

    public override bool IsFlipped
    {
        get { return true; }
        set { }
    }

    private int m_lockBehavior = 0;
    public override int LockBehavior
    {
        get { return m_lockBehavior; }
        set
        {
            m_lockBehavior = value;
        }
    }

    private bool isRocketing = false;
    private float m_currentTime = 0f;

    protected override void Awake()
    {
        base.Awake();

        if (LockedMovement != null && LockedMovement.Count > 0)
        {
            foreach (FlammableObjectControl.MovementType type in LockedMovement)
            {
                // Each locked movement type sets one bit, and masking with 0x1f keeps the shift
                // between 0 and 31, so types 0 and 3 give mask 9.
                LockBehavior |= (1 << ((int)type & 0x1f));
            }
        }
    }

    protected override void UpdateBehavior()
    {
        if (rigidbody2D == null) return;

        //Keep Rocketing
        if (RocketTime > 0 && m_currentTime < RocketTime)
        {
            Vector2 vel = rigidbody2D.velocity;
            vel.y = RocketSpeed;
            // The timer only advances on frames where UpdateBehavior runs, that is, while stopped.
            m_currentTime += Time.deltaTime;
            rigidbody2D.velocity = vel;
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (rigidbody2D != null)
        {
            // Until the rocket time has elapsed, collisions are ignored; with a RocketTime of zero
            // or less, they act at once.
            if (m_currentTime >= RocketTime)
            {
                if (m_oriGravity >= 0 && ResetGravityAfterRocketing)
                {
                    rigidbody2D.gravityScale = m_oriGravity;
                }

                if (IsUnlockMovementAfterCollision)
                {
                    DisableLock();
                }
            }
        }
    }
}
