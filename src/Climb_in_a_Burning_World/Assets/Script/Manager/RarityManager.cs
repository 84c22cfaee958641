using System.Collections.Generic;
using UnityEngine;

// Attached under GameManager
public class RarityManager : SingletonBehavior<RarityManager>
{
    /// <summary>
    /// Sums below this are treated as zero, so the division below never divides by a near-zero
    /// total.
    /// </summary>
    private const float EPS = 0.000001f;

    // For each rarity group
    // name: rarity name
    // probability: Rarity probability in range [0, 100]
    [System.Serializable]
    public class RarityGroup
    {
        public RarityGroup(RarityNames name)
        {
            Name = name;
            Probability = 0f;
        }

        public RarityNames Name;
        [Range(0, 100)]
        public float Probability;
    }
    
    public List<RarityGroup> RarityGroups;

    #region Base MonoBehaviour Method

    protected override void Awake()
    {
        base.Awake();
        UpdateRarity();
    }

    #endregion

    /// <summary>
    /// Leaves one group per RarityNames value in enum order, then scales the probabilities to total
    /// 100. For example, 30 and 10 become 75 and 25. If every group is 0, the first group gets 100.
    /// </summary>
    public void UpdateRarity()
    {
        // Handle rarity group:
        // Add or Delete to ensure every rarity in rarity sequence will have a group
        // Reorder the rarity to follow the rarity sequence
        List<RarityNames> names = Utility.GetEnumValues<RarityNames>();
        int index = 0;
        foreach(var name in names)
        {
            if(index >= RarityGroups.Count)
            {
                // Add group
                RarityGroups.Add(new RarityGroup(name));
            }
            else
            {
                if(RarityGroups[index].Name != name)
                {
                    // find old rarity
                    if (RarityGroups.Exists(r => r.Name == name))
                    {
                        RarityGroup group = RarityGroups.Find(r => r.Name == name);
                        // Also removes any later duplicates of this name before the found group is
                        // reinserted at index.
                        RarityGroups.RemoveAll(r => r.Name == name);
                        RarityGroups.Insert(index, group);
                    }
                    else
                    {
                        // Add group
                        RarityGroup group = new RarityGroup(name);
                        RarityGroups.Insert(index, group);
                    }
                }
                else
                {
                    // Keeps the group at index and drops later duplicates with the same name.
                    RarityGroups.RemoveAll(r => r.Name == name && r != RarityGroups[index]);
                }
            }
            index++;
        }

        // Normalize probability
        float sum = 0;
        foreach (var group in RarityGroups)
        {
            sum += group.Probability;
        }

        if (sum >= EPS)
        {
            foreach (var group in RarityGroups)
            {
                group.Probability = group.Probability / sum * 100f;
            }
        }
        else if(RarityGroups.Count>0)
        {
            RarityGroups[0].Probability = 100.0f;
        }
    }

    // Method which randomly choose a rarity according to rarity probability
    public RarityNames SelectRarityType(List<RarityNames> names)
    {
        // Null or empty input, and any roll that falls through every group, give Common.
        if(names == null || names.Count == 0)
        {
            return RarityNames.Common;
        }

        // Roll within the allowed rarities only
        float allowed = 0f;
        foreach (var group in RarityGroups)
        {
            if (names.Contains(group.Name)) allowed += group.Probability;
        }
        // The roll covers only the allowed groups. For example, with allowed groups of 20 and 30,
        // a roll of 35 skips the first (35 > 20) and then 15 <= 30 picks the second.
        float roll = Random.Range(0f, allowed);

        foreach (var group in RarityGroups)
        {
            if (roll >= 0 && roll <= group.Probability && names.Contains(group.Name))
            {
                return group.Name;
            }
            else if (names.Contains(group.Name))
            {
                roll -= group.Probability;
            }
        }

        return RarityNames.Common;
    }
}
