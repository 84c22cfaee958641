using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One environment setting: which scale and block types get the parallax, plus its speed and Y
/// offset.
/// </summary>
[System.Serializable]
public class ParallaxBackgroundModel
{
    // World scale legal for this block
    [SerializeField]
    private WorldScales m_scale;

    // Block type of current scale (block generator won't show unintended one!)
    [SerializeField]
    private List<BlockType> m_type;

    // SpeedPercentX = (scrolling speed / backgound speed) * 100%
    // eg: for scrolling speed : BG = 1 : 1 -> SpeedPercentX = 100%`
    //     for scrolling speed : BG = 2 : 1 -> SpeedPercentX = 200% ...etc
    [SerializeField]
    private float m_speedPercentX = 50f;
    
    // offset in local position
    [SerializeField]
    private float m_offsetY = -5f;


    public WorldScales Scale 
    {
        get { return m_scale; } 
        set { m_scale = value; }
    }

    public List<BlockType> Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    /// <summary>
    /// Divided by 100 when applied. For example, 50 makes tiles move half of the camera's
    /// horizontal shift in local units.
    /// </summary>
    public float SpeedPercentX
    {
        get { return m_speedPercentX; } 
        set { m_speedPercentX = value; }
    }

    public float OffsetY
    {
        get { return m_offsetY; }
        set { m_offsetY = value; }
    }
}
