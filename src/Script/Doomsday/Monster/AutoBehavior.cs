/*
 * Base class for monster behaviors. Each frame, Update runs the subclass's UpdateBehavior only
 * when IsStopped equals IsFlipped. It then copies the LockBehavior bit mask into a sibling
 * FlammableObjectControl's MovementLock: a positive mask sets its bits there, and a negative mask
 * clears the bits that are zero in it. EnableLock and DisableLock switch between these two modes
 * by complementing the mask.
 */
using UnityEngine;

public class AutoBehavior : MonoBehaviour
{
    public enum StopType
    {
        OnFire,
        Explosion
    }

    public virtual bool StopOnExplosion { get; set; }
    public virtual bool StopOnFire { get; set; }

    public virtual bool IsStopped { get; set; }

    public virtual bool IsFlipped { get { return false; } set { } }

    public virtual int LockBehavior { get { return 0; } set { } }

    private FlammableObjectControl m_flammableControl;

    protected virtual void Awake()
    {
        m_flammableControl = GetComponent<FlammableObjectControl>();
    }

    protected virtual void Update()
    {
        // With the default IsFlipped of false, this runs while the behavior is not stopped; a
        // subclass that returns true runs it only after being stopped.
        if (!(IsStopped ^ IsFlipped))
            UpdateBehavior();

        if (m_flammableControl != null)
        {
            if (LockBehavior > 0)
            {
                m_flammableControl.MovementLock |= LockBehavior;
            }
            else if (LockBehavior < 0)
            {
                m_flammableControl.MovementLock &= LockBehavior; //LockBehavior should be negative.
            }
        }
    }

    public void EnableLock()
    {
        if (LockBehavior < 0)
            LockBehavior = ~LockBehavior; //UnSet the MSB
    }

    public void DisableLock()
    {
        // Complementing turns a positive mask negative: for example 5 becomes -6, which ANDed into
        // MovementLock clears bits 0 and 2. The base LockBehavior ignores sets, so only overrides
        // are affected.
        if (LockBehavior > 0)
            LockBehavior = ~LockBehavior; //Set the MSB
    }

    protected virtual void UpdateBehavior()
    {
    }
}
