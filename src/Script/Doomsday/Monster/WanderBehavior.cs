/*
 * Makes the object float between a list of local-space target points. While active, it switches
 * gravity off, eases its speed up toward each target, and after arriving or timing out waits a
 * random time in a coroutine before choosing another target. Stopping restores the saved gravity,
 * and since UpdateBehavior does not run while stopped, the wandering ends.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class WanderBehavior : AutoBehavior
{
    /// <summary>
    /// Distance in local units below which a target counts as reached.
    /// </summary>
    public const float EPS = 0.1f;

    [SerializeField]
    private bool m_stopOnExplosion = true;

    [SerializeField]
    private bool m_stopOnFire = true;

    private bool m_isStopped = false;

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
                if (rigidbody2D != null && m_oriGravity != -1)
                {
                    rigidbody2D.gravityScale = m_oriGravity;
                }
            }
            m_isStopped = value;
        }
    }

    public List<Vector3> Targets;

    public float MaxWanderSpeed = 4f; //unit
    public float MaxSpeedTime = 4f; //in seconds
    public float MaxWanderTime = 5f; //in seconds

    private float m_currentSpeed = 0;
    private float m_currentTime = 0f;

    private int m_curTarIndex = -1;

    /// <summary>
    /// Minus one means gravity has not been saved yet.
    /// </summary>
    private float m_oriGravity = -1f;

    private Vector3 m_currentTarget;
    public bool HasDirection = false;
    public bool IsFacingRight = false;

    private void Awake()
    {
        // Starting at the current position makes the first active frame count as an arrival, which
        // takes the first-time path and picks a random target.
        m_currentTarget = transform.localPosition;
        m_curTarIndex = -1;
        m_currentSpeed = MaxWanderSpeed;
        m_currentTime = 0;

        isWaiting = false;
    }

    protected override void UpdateBehavior()
    {
        if (Targets == null || Targets.Count == 0) return; //noting to do

        if (isWaiting)
        {
            // While waiting, the body is held still and upright each frame until the coroutine
            // clears isWaiting.
            rigidbody2D.velocity = Vector2.zero; //Disable all forces
            rigidbody2D.angularVelocity = 0;
            transform.rotation = Quaternion.identity;
            return;
        }
        else
        {
            if (m_oriGravity < 0)
            {
                m_oriGravity = rigidbody2D.gravityScale;
                rigidbody2D.gravityScale = 0;
            }
        }

        Vector3 cur = transform.localPosition;

        // A target also counts as done once MaxWanderTime has passed, so one that is never reached
        // still ends.
        if (Vector3.Distance(m_currentTarget, cur) < EPS || m_currentTime > MaxWanderTime)
        {
            if (m_curTarIndex < 0) //First Time
            {
                FindNextTarget();
            }
            else //Cyle Targets
            {
                //Waiting next cycle
                isWaiting = true;
                // Stopping by name first leaves at most one string-started Waiting coroutine
                // pending.
                StopCoroutine("Waiting");
                StartCoroutine("Waiting", Random.Range(MinWaitingTime, MaxWaitingTime));
            }
        }
        else
        {
            float speedPow = 1f;
            if (m_currentTime < MaxSpeedTime)
            {
                // Speed ramps up linearly: with MaxSpeedTime 4, MaxWanderSpeed 4 and 1 second
                // elapsed, speedPow is 0.25 and speed is 1.
                speedPow = m_currentTime / MaxSpeedTime;
            }
            m_currentTime += Time.deltaTime;
            m_currentSpeed = MaxWanderSpeed * speedPow;

            Vector3 dir = m_currentTarget - cur;

            // The direction is not normalized, so velocity grows with distance: an offset of (2,0)
            // at speed 1 gives a velocity of (2,0).
            rigidbody2D.velocity = dir * m_currentSpeed;
            rigidbody2D.angularVelocity = 0;
            transform.rotation = Quaternion.identity;

            if (HasDirection)
            {
                Vector3 scale = transform.localScale;
                // Flips scale.x so that its sign matches dir.x when IsFacingRight, and is opposite
                // to it otherwise.
                if (dir.x * scale.x < 0 && IsFacingRight)
                {
                    scale.x *= -1;
                }
                else if (dir.x * scale.x > 0 && !IsFacingRight)
                {
                    scale.x *= -1;
                }

                transform.localScale = scale;
            }
        }
    }

    [ContextMenu("Add Target")]
    public void AddTarget()
    {
        if (Targets == null)
        {
            Targets = new List<Vector3>();
        }

        // Records the current local position, so a target is added by placing the object and
        // choosing the menu entry.
        Targets.Add(transform.localPosition);
    }

    [ContextMenu("Clear Targets")]
    public void ClearTargets()
    {
        if (Targets != null) Targets.Clear();
    }

    public float MaxWaitingTime = 3f; //in seconds
    public float MinWaitingTime = 1f; //in seconds

    private bool isWaiting;

    private System.Collections.IEnumerator Waiting(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        isWaiting = false;
        FindNextTarget();
    }

    private void FindNextTarget()
    {
        int count = Targets.Count;
        if (m_curTarIndex < 0) //First Time
        {
            m_curTarIndex = Random.Range(0, count);
        }
        else //Cyle Targets
        {
            // Adding between 1 and count-1 and wrapping always gives a different index when there
            // are two or more targets; the first pick can be any index from 0 to count-1.
            m_curTarIndex += Random.Range(1, count);
            m_curTarIndex %= count;
        }
        m_currentTarget = Targets[m_curTarIndex];
        m_currentSpeed = 0;
        m_currentTime = 0;
    }
}
