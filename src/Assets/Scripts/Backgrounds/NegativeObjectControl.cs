/*
 * Lets an object put out burning flammables. NegativeObject mode uses solid collisions and
 * NegativeArea mode uses a trigger; in both, a touching object tagged Flammable that is ONFIRE
 * gets ChangeFuel(DecreaseSpeed). Areas apply it on entry and on every stay step, and spawn a
 * douse particle on entry and exit. Objects apply it on contact and may shrink once, after which
 * they stop reacting. The object also hides itself when the world scale passes the ObjectScale of
 * its own FlammableObjectControl.
 */
using UnityEngine;

/// <summary>
/// Behavior of negative object / area
/// </summary>
public class NegativeObjectControl : MonoBehaviour
{
    public enum Type
    {
        NegativeObject,
        NegativeArea,
    }

    // Parameters
    public Type NegativeType = Type.NegativeObject;
    public int DecreaseSpeed = 1;   // fuel decreasing amount
    /// <summary>
    /// When false, m_hasShrinked is never set, so a negative object keeps reducing fuel on every
    /// contact step.
    /// </summary>
    public bool ShrinkAfterCollision = true;
    /// <summary>
    /// This is a multiplier on localScale, not an amount subtracted: 0.01 turns a scale of 2 into
    /// 0.02.
    /// </summary>
    public float ShrinkRate = 0.01f;
    /// <summary>
    /// Once true, both collision handlers ignore all further contacts.
    /// </summary>
    private bool m_hasShrinked = false;

    // Game Objects
    public GameObject DouseParticle = null;

    // Components
    private FlammableObjectControl m_flammableControl = null;

    #region Innate Method (Awake/OnEnable/OnDisable)

    /// <summary>
    /// Expects a Collider2D on this object. Its trigger flag is forced to match the mode, so that
    /// the matching set of physics callbacks below fires.
    /// </summary>
    void Awake()
    {
        if (NegativeType == Type.NegativeArea)
        {
            GetComponent<Collider2D>().isTrigger = true;
        }
        else
        {
            GetComponent<Collider2D>().isTrigger = false;
        }
        m_flammableControl = GetComponent<FlammableObjectControl>();
    }

    void OnEnable()
    {
        // Removing before adding keeps the handler subscribed only once if OnEnable runs again.
        SignalManager.WorldScaleChanged -= OnWorldScaleChanged;
        SignalManager.WorldScaleChanged += OnWorldScaleChanged;
    }

    void OnDisable()
    {
        SignalManager.WorldScaleChanged -= OnWorldScaleChanged;
    }


    void OnTriggerEnter2D(Collider2D col)
    {
        // negative area
        if (NegativeType == Type.NegativeArea && col.gameObject.tag.Equals("Flammable"))
        {
            FlammableObjectControl flammable = col.gameObject.GetComponent<FlammableObjectControl>();
            // apply to flammable
            if (flammable != null && flammable.CurrentState.Equals(FlammableStates.ONFIRE))
            {
                flammable.ChangeFuel(DecreaseSpeed);
                if (DouseParticle != null)
                {
                    // The particle is placed at the flammable but parented to this object;
                    // assigning parent keeps its world position.
                    GameObject douse = Instantiate(DouseParticle, col.transform.position, transform.rotation) as GameObject;
                    douse.transform.parent = transform;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        FlammableObjectControl flammable = col.gameObject.GetComponent<FlammableObjectControl>();
        if (NegativeType == Type.NegativeArea && DouseParticle != null && col.gameObject.tag.Equals("Flammable")
            && flammable != null && flammable.CurrentState.Equals(FlammableStates.ONFIRE))
        {
            GameObject douse = Instantiate(DouseParticle, col.transform.position, transform.rotation) as GameObject;
            douse.transform.parent = transform;
        }
    }

    /// <summary>
    /// Runs every physics step while the flammable stays inside, so the fuel change accumulates
    /// with the time spent in the area.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        // negative area
        if (NegativeType == Type.NegativeArea && col.gameObject.tag.Equals("Flammable"))
        {
            FlammableObjectControl flammable = col.gameObject.GetComponent<FlammableObjectControl>();
            // apply to flammable
            if (flammable != null && flammable.CurrentState.Equals(FlammableStates.ONFIRE))
            {
                flammable.ChangeFuel(DecreaseSpeed);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // negative object
        if (NegativeType == Type.NegativeObject && !m_hasShrinked && col.gameObject.tag.Equals("Flammable"))
        {
            // check flammable part
            FlammableObjectControl flammable = col.gameObject.GetComponent<FlammableObjectControl>();
            // apply to flammable
            if (flammable != null && flammable.CurrentState.Equals(FlammableStates.ONFIRE))
            {
                flammable.ChangeFuel(DecreaseSpeed);
                // flammable special sound
                FlammableObjectControl flame = GetComponent<FlammableObjectControl>();
                // The sound comes from this object's own FlammableObjectControl, not from the one
                // that was hit.
                if (flame != null && flame.HasSpecialSound)
                {
                    flame.PlaySpecialSound();
                }
                // shrink
                if (ShrinkAfterCollision)
                {
                    gameObject.transform.localScale *= ShrinkRate;
                    m_hasShrinked = true;

                    // douse particle
                    if (DouseParticle != null)
                    {
                        GameObject douse = Instantiate(DouseParticle, transform.position, transform.rotation) as GameObject;
                        douse.transform.parent = transform;
                    }
                }
            }
        }
    }

    void OnCollisionStay2D(Collision2D col)
    {
        // negative object
        if (NegativeType == Type.NegativeObject && !m_hasShrinked && col.gameObject.tag.Equals("Flammable"))
        {
            // check flammable part
            FlammableObjectControl flammable = col.gameObject.GetComponent<FlammableObjectControl>();
            // apply to flammable
            if (flammable != null && flammable.CurrentState.Equals(FlammableStates.ONFIRE))
            {
                flammable.ChangeFuel(DecreaseSpeed);
                // shrink
                if (ShrinkAfterCollision)
                {
                    // A shrink that happens here, for a contact that began while the flammable was
                    // not burning, spawns no douse particle.
                    gameObject.transform.localScale *= ShrinkRate;
                    m_hasShrinked = true;
                }
            }
        }
    }

    #endregion

    #region Getter / Setter / Method

    /// <summary>
    /// Without a FlammableObjectControl on this object nothing is compared, so the object never
    /// hides on a scale change.
    /// </summary>
    private void OnWorldScaleChanged(WorldScales fromScale, WorldScales toScale)
    {
        if (m_flammableControl == null)
        {
            m_flammableControl = GetComponent<FlammableObjectControl>();
        }

        // Enum order matters: with ObjectScale 1, moving to any scale whose integer value is 2 or
        // more deactivates the object.
        if (m_flammableControl != null &&
            (int)toScale > m_flammableControl.ObjectScale)
        {
            // hide me
            gameObject.SetActive(false);
        }
    }

    #endregion
}
