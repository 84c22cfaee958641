/*
 * Shows a parent flammable object's state through this object's sprite, and passes collisions on
 * to the parent while it burns. Update compares the parent's CurrentState with a cached copy and
 * changes the sprite only when the two differ. Update and both collision callbacks first check the
 * parent. If it is missing or disabled, this component disables itself, which stops Update from
 * running.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class FlammableBabyControl: MonoBehaviour
{
    public FlammableObjectControl FlammableParent;
    public Sprite FlammableSprite;
    public Sprite NotFlammableSprite;
    public Sprite OnFireSprite;

    /// <summary>
    /// Starts at the enum's default value, so the first sprite change happens only once the parent
    /// reports a different state.
    /// </summary>
    private FlammableStates m_currentState;
    private SpriteRenderer m_spriteRenderer;

    private void Awake()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        if (!ParentExist())
            return;

        if (m_currentState != FlammableParent.CurrentState)
        {
            m_currentState = FlammableParent.CurrentState;
            UpdateSprite();
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (!ParentExist())
            return;

        PassCollision(col);
    }

    void OnCollisionStay2D(Collision2D col)
    {
        if (!ParentExist())
            return;

        PassCollision(col);
    }

    void UpdateSprite()
    {
        // Looked up again in case Awake found no SpriteRenderer; if there still is none, the
        // sprite stays as it is.
        if (m_spriteRenderer == null)
            m_spriteRenderer = GetComponent<SpriteRenderer>();

        if (m_spriteRenderer == null)
            return;

        switch(m_currentState)
        {
            case FlammableStates.FLAMMABLE:
                if (FlammableSprite != null)
                    m_spriteRenderer.sprite = FlammableSprite;
                break;
            // If no fire sprite is set, a burning object falls back to the flammable sprite.
            case FlammableStates.ONFIRE:
                if (OnFireSprite != null)
                    m_spriteRenderer.sprite = OnFireSprite;
                else if (FlammableSprite != null)
                    m_spriteRenderer.sprite = FlammableSprite;
                break;
            // Every other state, including not flammable, uses NotFlammableSprite.
            default:
                if (NotFlammableSprite != null)
                    m_spriteRenderer.sprite = NotFlammableSprite;
                break;
        }
    }

    void PassCollision(Collision2D col)
    {
        // Collisions reach the parent only while it is on fire; in any other state they are
        // dropped here.
        if (FlammableParent.CurrentState.Equals(FlammableStates.ONFIRE))
        {
            List<ContactPoint2D> newContact = new List<ContactPoint2D>();
            newContact.AddRange(col.contacts);
            newContact.RemoveAll(p=> p.collider == null || p.otherCollider == null || p.collider.gameObject.Equals(FlammableParent.gameObject) 
                                || p.otherCollider.gameObject.Equals(FlammableParent.gameObject));

            FlammableParent.OnCollision(col, null);
        }
    }

    bool ParentExist()
    {
        if(FlammableParent == null || FlammableParent.enabled == false)
        {
            this.enabled = false;
            return false;
        }

        return true;
    }
}
