/*
 * Hangs the object from a fixed world point at its starting position, using the required
 * HingeJoint2D, and adds extra angular drag while it swings. The first time IsStopped becomes
 * true, the joint is disabled and that drag is removed, so the body falls freely.
 */
using UnityEngine;

[RequireComponent(typeof(HingeJoint2D))]
public class HangingBehavior : AutoBehavior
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
            // Acts only on a change from false to true, so the added drag is taken off once.
            if (!m_isStopped && value)
            {
                if (hingeJoint != null)
                {
                    hingeJoint.enabled = false;
                    if (rigidbody2D != null)
                    {
                        rigidbody2D.angularDrag -= addAngularDrag;
                    }
                }
            }
            m_isStopped = value;
        }
    }
    //In percentage
    [Range(-100f, 100f)]
    public float HangingPointYPercent = 75;

    public bool UseDefinedHangingPoint = false;

    public Vector2 HangingPoint;

    private HingeJoint2D hingeJoint;

    private float addAngularDrag = 1f;

    private void Start()
    {
        hingeJoint = GetComponent<HingeJoint2D>();
        // With no connected body, the connected anchor is read as a world position, so the joint
        // pins to where the object starts.
        hingeJoint.connectedBody = null;

        SpriteRenderer rend = GetComponent<SpriteRenderer>();
        hingeJoint.connectedAnchor = new Vector2(transform.position.x, transform.position.y);
        // The anchor is HangingPoint, or a point above the centre given as a percentage of the
        // sprite's half height: extents.y of 2 at 75 gives y 1.5. The sprite renderer is read only
        // in that second case.
        hingeJoint.anchor = UseDefinedHangingPoint ? HangingPoint : new Vector2(0f, rend.bounds.extents.y * HangingPointYPercent / 100);
        if (rigidbody2D != null)
        {
            // Pairs with the subtraction in IsStopped, which removes this same amount when the
            // joint is released.
            rigidbody2D.angularDrag += addAngularDrag;
        }
    }
}
