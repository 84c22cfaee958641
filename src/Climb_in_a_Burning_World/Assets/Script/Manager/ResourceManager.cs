/*
 * Spreads object creation and destruction over frames. Requests are queued, and Update serves at
 * most one per frame, always taking a pending instantiation before any pending destroy. A queued
 * prefab with a FlammableObjectControl whose nonzero scale is below the current world scale is
 * dropped without being created.
 */
using System.Collections.Generic;
using UnityEngine;

// Attached under GameManager
public class ResourceManager : SingletonBehavior<ResourceManager>
{
    #region Field
    /// <summary>
    /// First-in, first-out queues; Update always takes index 0.
    /// </summary>
    private List<InstantiateModel> m_pendingInstanObjects;
    private List<GameObject> m_pendingDestroyObjects;
    #endregion

    #region Base MonoBehaviour Method
    protected override void Awake()
    {
        m_pendingInstanObjects = new List<InstantiateModel>();
        m_pendingDestroyObjects = new List<GameObject>();
    }

    protected override void Start()
    {
    }

    void Update()
    {
        // Both lists are recreated here if they are null, so Update works even before Awake has
        // created them.
        if(m_pendingInstanObjects==null)
        {
            m_pendingInstanObjects = new List<InstantiateModel>();
        }
        if (m_pendingDestroyObjects == null)
        {
            m_pendingDestroyObjects = new List<GameObject>();
        }
        if (m_pendingInstanObjects.Count > 0)
        {
            FlammableObjectControl control = m_pendingInstanObjects[0].Prefab.GetComponent<FlammableObjectControl>();
            // Scales are compared by their enum values. A scale of 0 or a missing ScaleManager
            // always lets the prefab be created.
            if (control != null && control.FlammableInfo.Scale != 0
                && SingletonBehavior<ScaleManager>.Instance != null
                && control.FlammableInfo.Scale < SingletonBehavior<ScaleManager>.Instance.CurrentScale)
            {
                // Do Nothing
            }
            else
            {
                GameObject instance = Instantiate(m_pendingInstanObjects[0].Prefab, m_pendingInstanObjects[0].Position, m_pendingInstanObjects[0].Rotation) as GameObject;
                instance.transform.parent = m_pendingInstanObjects[0].Parent;
            }
            // The request is removed whether it was created or dropped.
            m_pendingInstanObjects.RemoveAt(0);
        }
        else if(m_pendingDestroyObjects.Count > 0)
        {
            // Destroys run only on frames with no pending instantiation.
            Destroy(m_pendingDestroyObjects[0]);
            m_pendingDestroyObjects.RemoveAt(0);
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// The object appears on a later frame, so no reference can be returned.
    /// </summary>
    public void InstantiateObjectAsync(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        InstantiateModel model = new InstantiateModel(prefab, position, rotation, parent);
        m_pendingInstanObjects.Add(model);
    }

    public GameObject InstantiateObjectImmediate(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject instance = Instantiate(prefab, position, rotation) as GameObject;
        instance.transform.parent = parent;

        return instance;
    }

    public void DestroyObjectAsync(GameObject gameObject)
    {
        m_pendingDestroyObjects.Add(gameObject);
    }
    #endregion
}

/// <summary>
/// Holds the arguments of one queued instantiate request.
/// </summary>
public class InstantiateModel
{
    #region Public Field
    public GameObject Prefab { get; set; }

    public Vector3 Position { get; set; }

    public Quaternion Rotation { get; set; }

    public Transform Parent { get; set; }
    #endregion

    #region Constructor
    public InstantiateModel() : this(null, Vector3.zero, Quaternion.identity, null)
    {
    }

    public InstantiateModel(GameObject go, Vector3 pos, Quaternion rot, Transform parent)
    {
        this.Prefab = go;
        this.Position = pos;
        this.Rotation = rot;
        this.Parent = parent;
    }
    #endregion
}
