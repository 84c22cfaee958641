using UnityEngine;

// The fire particles of a flammable object (its own fire, burst, spark)
public class FireParticleControl : MonoBehaviour
{
    private ParticleSystem[] m_particles;
    private float[] m_startSizes;       // original start size of each particle system

    #region Base MonoBehaviour Method
    void Awake()
    {
        m_particles = GetComponentsInChildren<ParticleSystem>(true);
        m_startSizes = new float[m_particles.Length];
        for (int i = 0; i < m_particles.Length; ++i)
        {
            m_startSizes[i] = m_particles[i].startSize;
        }
    }
    #endregion

    #region Method
    public void SetActiveFireParticle(bool active, int scale)
    {
        for (int i = 0; i < m_particles.Length; ++i)
        {
            m_particles[i].startSize = m_startSizes[i] * scale;
            if (active)
            {
                m_particles[i].Play();
            }
            else
            {
                m_particles[i].Stop();
            }
        }
    }
    #endregion
}
