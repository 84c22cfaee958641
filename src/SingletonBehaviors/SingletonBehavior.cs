/*
 * Static Instance for each subclass T: Awake stores the latest awoken object, and a read while
 * none is set searches the scene for one.
 */
using UnityEngine;

public class SingletonBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
            }
            return m_instance;
        }
    }

    #region Base MonoBehaviour Method

    protected virtual void Awake()
    {
        m_instance = this as T;
    }

    protected virtual void Start()
    {
    }

    #endregion
}
