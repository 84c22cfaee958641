/*
 * Sets the render queue of this object's renderer materials at Awake, pairing m_queues entries
 * with materials by index. Any extras on either side are ignored.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake()
	{
		// set render queue for each material
		Material[] materialArray = renderer.materials;
		for (int i = 0; i < m_queues.Length && i < materialArray.Length; ++i)
		{
			materialArray[i].renderQueue = m_queues[i];
		}
	}
}
