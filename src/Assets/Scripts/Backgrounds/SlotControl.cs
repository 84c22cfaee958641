/*
 * Editor helper that holds a slot's FlammableSlotModel. Its context-menu Clear deletes every
 * flammable and block beneath it, including inactive ones.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SlotControl : MonoBehaviour 
{
    // Parameters
    public FlammableSlotModel SlotInfo;

    #region Getter / Setter / Method

    /// <summary>
    /// (Editor Mode) Clear blocks and flammables in the slot
    /// </summary>
    [ContextMenu("Clear Slot")]
    public void Clear()
    {
        FlammableObjectControl[] flammables = GetComponentsInChildren<FlammableObjectControl>(true);
        for (int i = 0; i < flammables.Length; ++i)
        {
			// Destroying a parent flammable also destroys nested ones still in the array, and
			// those then compare equal to null.
			if (flammables[i]!=null)
			{
            	DestroyImmediate(flammables[i].gameObject);
			}
        }
        BlockControl[] blocks = GetComponentsInChildren<BlockControl>(true);
        for (int i = 0; i < blocks.Length; ++i)
        {
			if (blocks[i]!=null)
			{
            	DestroyImmediate(blocks[i].gameObject);
			}
        }
    }
    #endregion
}
