/*
 * Forces the body kinematic every frame until it is stopped. The first time IsStopped becomes
 * true, the body turns dynamic, and because UpdateBehavior does not run while stopped, physics
 * then moves it.
 */
using UnityEngine;

public class KinematicBehavior : AutoBehavior
{
    [SerializeField]
    private bool m_stopOnExplosion = true;

    [SerializeField]
    private bool m_stopOnFire = true;

    private bool m_isStopped;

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
            // Only the change from false to true releases the body; setting false again lets
            // UpdateBehavior make it kinematic once more.
            if (!m_isStopped && value)
            {
                if (rigidbody2D != null)
                {
                    rigidbody2D.isKinematic = false;
                }
            }
            m_isStopped = value;
        }
    }

    protected override void UpdateBehavior()
    {
        if (rigidbody2D != null && !rigidbody2D.isKinematic)
        {
            rigidbody2D.isKinematic = true;
        }
    }
}
