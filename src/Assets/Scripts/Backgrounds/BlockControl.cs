/*
 * Lays out and clears the sprites of one background block. GenerateFlammables fills a slot's
 * rectangle from left to right. It draws each prefab by rarity through RarityManager and
 * instantiates it through ResourceManager. It then recurses into the SlotControls under each
 * placed prefab while depth is below MAX_DEPTH. DestroySprites hands child sprites that are wholly
 * past a bound to ResourceManager, and m_handedObjects makes sure each one is handed over only
 * once. Its return value tells the caller whether the whole block is past the bound.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockControl : MonoBehaviour
{
    public const int MAX_DEPTH = 2;                     // how deep slots of generated flammables are filled

    // Parameters
    public BlockConditionModel BlockCondition;
    public float BlockWidth = -1f;                      // -1: unknown
    public float BlockHeight = -1f;                     // -1: unknown
    public float LeftMost;
    public float BottomMost;
    public float HorizonOffset;
    public float LeftGround;
    public float RightGround;
    public List<FlammableSlotModel> Slots;

    private List<GameObject> m_handedObjects = new List<GameObject>();  // sprites already handed to ResourceManager

    #region Getter / Setter / Method

    /// <summary>
    /// Fill the slot's area (relative to center) from left to right with allowed flammables
    /// </summary>
    public void GenerateFlammables(FlammableSlotModel slot, Vector3 center, Transform parent, List<GameObject> prefabs,
        bool isAsync, int depth, bool isFlipped)
    {
        // The candidate list is filtered once per call. With no candidate the method returns,
        // because SelectPrefab needs at least one entry to pick from.
        List<GameObject> candidates = prefabs.FindAll(p => IsAllowed(slot, p));
        if (candidates.Count == 0)
        {
            return;
        }

        // A flipped slot inside a flipped parent cancels out and is laid out unmirrored.
        bool isMirrored = isFlipped ^ slot.IsFlipped;
        Rect area = slot.Area;
        float cursor = 0f;      // distance from the area's left edge
        while (true)
        {
            GameObject prefab = SelectPrefab(slot, candidates);
            SpriteRenderer spriteRenderer = prefab.GetComponent<SpriteRenderer>();
            // Width includes the scale the flammable gets at play time. For example, 0.6-unit
            // bounds at a scale value of 2 take up 1.2 units.
            float playScale = GetPlayScale(prefab);
            float width = spriteRenderer.bounds.size.x * playScale;
            float height = spriteRenderer.bounds.size.y * playScale;
            // Filling ends at the first drawn prefab that does not fit, even if a narrower
            // candidate would.
            if (cursor + width > area.width)
            {
                break;
            }

            // Example: xMin -3, cursor 0 and width 1.2 give offsetX -2.4. Mirrored, the prefab
            // lands at center.x + 2.4. Its bottom rests on the area's bottom edge.
            float offsetX = area.xMin + cursor + width / 2f;
            Vector3 position = new Vector3(center.x + (isMirrored ? -offsetX : offsetX),
                                           center.y + area.yMin + height / 2f,
                                           center.z);
            GameObject instance = null;
            if (isAsync)
            {
                // The async call returns no instance, so nested flammables are parented to the
                // same parent instead of to an instance slot.
                SingletonBehavior<ResourceManager>.Instance.InstantiateObjectAsync(prefab, position, Quaternion.identity, parent);
            }
            else
            {
                instance = SingletonBehavior<ResourceManager>.Instance.InstantiateObjectImmediate(prefab, position, Quaternion.identity, parent);
            }

            // nested slots of the placed flammable
            if (depth < MAX_DEPTH)
            {
                SlotControl[] slotControls = prefab.GetComponentsInChildren<SlotControl>(true);
                // instanceSlots is indexed in step with slotControls, which relies on the instance
                // keeping the prefab's child order.
                SlotControl[] instanceSlots = isAsync ? null : instance.GetComponentsInChildren<SlotControl>(true);
                for (int i = 0; i < slotControls.Length; ++i)
                {
                    // A SlotControl on the prefab's root is skipped; only child slots nest.
                    if (slotControls[i].gameObject == prefab)
                    {
                        continue;
                    }
                    Vector3 offset = slotControls[i].transform.position - prefab.transform.position;
                    if (isFlipped)
                    {
                        offset.x = -offset.x;
                    }
                    Transform nestedParent = isAsync ? parent : instanceSlots[i].transform;
                    GenerateFlammables(slotControls[i].SlotInfo, position + offset, nestedParent, prefabs, isAsync, depth + 1, isFlipped);
                }
            }

            // The gap is a percentage of the area width. For example, a width of 1, gaps of 5 to
            // 10 and an area of 6 give an advance of 1.3 to 1.6.
            float advance = width + Random.Range(slot.MinGapPercent, slot.MaxGapPercent) / 100f * area.width;
            // Negative gap percentages can cancel the width. Stopping here keeps the cursor from
            // standing still or moving back forever.
            if (advance <= 0f)
            {
                break;
            }
            cursor += advance;
        }
    }

    /// <summary>
    /// Hand child sprites wholly behind bound to ResourceManager, return whether the block and all of its sprites are
    /// wholly behind it (a child still ahead, such as a flammable rolling on, keeps the block)
    /// </summary>
    public bool DestroySprites(float bound, bool isSpace)
    {
        bool isAllBehind = true;
        // The list includes the block's own renderer, which counts toward isAllBehind but is never
        // handed over.
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
        {
            if (!IsBehind(spriteRenderer, bound, isSpace))
            {
                isAllBehind = false;
            }
            else if (spriteRenderer.gameObject != gameObject && !m_handedObjects.Contains(spriteRenderer.gameObject))
            {
                m_handedObjects.Add(spriteRenderer.gameObject);
                SingletonBehavior<ResourceManager>.Instance.DestroyObjectAsync(spriteRenderer.gameObject);
            }
        }

        // A block without its own SpriteRenderer is never reported as removable.
        return isAllBehind && GetComponent<SpriteRenderer>() != null;
    }

    #endregion

    #region Private Method

    private static bool IsBehind(SpriteRenderer spriteRenderer, float bound, bool isSpace)
    {
        // In space, progress is vertical, so the sprite's top edge is tested. Elsewhere its right
        // edge is tested.
        if (isSpace)
        {
            return spriteRenderer.bounds.max.y < bound;
        }
        return spriteRenderer.bounds.max.x < bound;
    }

    // Not banned by name and matching the slot's tags
    private static bool IsAllowed(FlammableSlotModel slot, GameObject prefab)
    {
        ListOfStrings banned = slot.BannedFlammables;
        if (banned != null && banned.Strings != null && banned.Strings.Contains(prefab.name))
        {
            return false;
        }
        TagControl tagControl = prefab.GetComponent<TagControl>();
        // A prefab without TagControl is checked with null tags.
        return slot.CheckTags(tagControl != null ? tagControl.Tags : null);
    }

    // A random candidate of the drawn rarity, or of any rarity if none has it
    private static GameObject SelectPrefab(FlammableSlotModel slot, List<GameObject> candidates)
    {
        // If no candidate has the drawn rarity, the full candidate list is used, so a prefab is
        // still returned.
        RarityNames rarity = SingletonBehavior<RarityManager>.Instance.SelectRarityType(slot.Rarities);
        List<GameObject> rarityCandidates = candidates.FindAll(p => GetRarity(p) == rarity);
        if (rarityCandidates.Count > 0)
        {
            candidates = rarityCandidates;
        }
        return candidates[Random.Range(0, candidates.Count)];
    }

    private static RarityNames GetRarity(GameObject prefab)
    {
        RarityControl rarityControl = prefab.GetComponent<RarityControl>();
        // A prefab without RarityControl counts as Common.
        return rarityControl != null ? rarityControl.Rarity : RarityNames.Common;
    }

    // The factor FlammableObjectControl.Start will scale the flammable by
    private static float GetPlayScale(GameObject prefab)
    {
        FlammableObjectControl control = prefab.GetComponent<FlammableObjectControl>();
        // IsActualSize keeps the sprite's own size. A scale whose value is 0 also falls back to 1.
        if (control == null || control.IsActualSize)
        {
            return 1f;
        }
        int scale = (int)control.FlammableInfo.Scale;
        return scale != 0 ? scale : 1f;
    }

    #endregion
}
