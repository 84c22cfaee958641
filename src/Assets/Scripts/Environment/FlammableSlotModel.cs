using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serialized spawn settings for one slot: area, gap range, bans, flip, tag rules and allowed
/// rarities.
/// </summary>
[System.Serializable]
public class FlammableSlotModel 
{
    [SerializeField]
    private Rect m_area = new Rect();                   // relative area to the center of the model which spawn this slot

    /// <summary>
    /// Range only limits the inspector. The setters clamp again, but field initializers and
    /// serialized data bypass them.
    /// </summary>
    [Range(0f, 100f)]
    [SerializeField]
    private float m_minGapPercent = 10f;                // relative percentage of minimal gap between two flammables [0, 100]

    [Range(0f, 100f)]
    [SerializeField]
    private float m_maxGapPercent = 30f;                // relative percentage of maximum gap between two flammables [0, 100]

    [SerializeField]
    private ListOfStrings m_bannedFlammables = null;    // banned flammable names in this slot

    [SerializeField]
    private bool m_isFlipped = false;                   // is this slot flipped? 

    [SerializeField]
    private List<TagModel> m_prioritizedTags = null;     // this slot should contain flammable with specific tags

    // slot control will choose weighted legal flammables
    // default have all rarity
    [SerializeField]
    private List<RarityNames> m_rarities = new List<RarityNames>() {
        RarityNames.Common, RarityNames.Uncommon,
        RarityNames.Rare, RarityNames.Epic, RarityNames.Legendary
    };

    public FlammableSlotModel()
    {
        
    }

    /// <summary>
    /// Copy constructor. The banned list, tag list and rarity list are passed through setters that
    /// only assign, so the copy shares those lists.
    /// </summary>
    public FlammableSlotModel(FlammableSlotModel model)
    : this(model.Area, model.MinGapPercent, model.MaxGapPercent,
        model.BannedFlammables, model.IsFlipped, model.PrioritizedTags, model.Rarities)
    { }

    /// <summary>
    /// gap.x is the minimum and gap.y is the maximum; they are reordered below if needed.
    /// </summary>
    public FlammableSlotModel(Rect area, Vector2 gap, ListOfStrings bannedFlammables, bool isFlipped,
        List<TagModel> tags, List<RarityNames> rarities)
    : this(area, gap.x, gap.y, bannedFlammables, isFlipped, tags, rarities)
    { }

    public FlammableSlotModel(Rect area, float minGap, float maxGap, ListOfStrings bannedFlammables,
        bool isFlipped, List<TagModel> tags, List<RarityNames> rarities)
    {
        Area = area;
        // swap min gap is min is bigger than max
        MinGapPercent = Mathf.Min(minGap, maxGap);
        MaxGapPercent = Mathf.Max(minGap, maxGap);
        BannedFlammables = bannedFlammables;
        IsFlipped = isFlipped;
        PrioritizedTags = tags;
        Rarities = rarities;
    }

    #region Getter / Setter / Method
    // Getter / Setter with clamps

    public Rect Area
    { 
        get { return m_area; } 
        set { m_area = value; }
    }

    public float MinGapPercent
    {
        get { return m_minGapPercent; }
        set { m_minGapPercent = Mathf.Max(0f, Mathf.Min(100f, value)); }
    }

    public float MaxGapPercent
    {
        get { return m_maxGapPercent; }
        set { m_maxGapPercent = Mathf.Max(0f, Mathf.Min(100f, value)); }
    }

    public ListOfStrings BannedFlammables
    {
        get { return m_bannedFlammables; }
        set { m_bannedFlammables = value; }
    }

    public bool IsFlipped
    { get { return m_isFlipped; } set { m_isFlipped = value; } }

    public List<TagModel> PrioritizedTags
    {
        get { return m_prioritizedTags; }
        set { m_prioritizedTags = value; }
    }

    public List<RarityNames> Rarities
    { get { return m_rarities; } set { m_rarities = value; } }

    /// <summary>
    /// Check if prioritizedTags match the given tags
    /// </summary>
    /// <param name="tags"></param>
    /// <returns></returns>
    public bool CheckTags(List<ObjectTag> tags)
    {
        // A null rule list or null tag list accepts everything.
        if (PrioritizedTags == null)
        {
            // not specfic with tag, just be fine
            return true;
        }
        if (tags == null)
        {
            // null tag, should not contain tag
            return true;
        }
        // check every tag in model
        foreach (TagModel model in PrioritizedTags)
        {
            // there are two cases:
            // 1. tag exists and not exclude ( tags.contain() = true,  not exclude: isExclude = false)
            // 2. tag does not exist and exclude ( tags.contain() = false,   exclude: isExclude = true)
            if (!tags.Contains(model.Tag) ^ model.isExclude)
            {
                return false;
            }
        }
        // if all model match, return true
        return true;
    }

    #endregion
}

/// <summary>
/// One tag rule. By default the tag is required; isExclude makes it forbidden.
/// </summary>
[System.Serializable]
public class TagModel
{
    public ObjectTag Tag;
    public bool isExclude;

    public TagModel()
    {
        isExclude = false;
    }
}
