/*
 * Holds the current world scale, starting at SCALE1. It raises SignalManager.WorldScaleChanged
 * with the previous and new scale whenever the scale really changes, and once in Start with the
 * same value for both so listeners set themselves up. NONE is refused with an error log. The
 * static helpers step to the neighbouring scale in sorted enum order. They return the input
 * unchanged when that neighbour is at or below NONE or at or above SCALE_LAST_VALUE.
 */
using System.Collections.Generic;
using System.Linq;

public class ScaleManager : SingletonBehavior<ScaleManager>
{
    #region Private Field
    private WorldScales m_currentScale = WorldScales.SCALE1;
    #endregion

    #region Public Property
    public WorldScales CurrentScale
    {
        get
        {
            if (m_currentScale.Equals(WorldScales.NONE))
            {
                UnityEngine.Debug.LogError("[ScaleManager] Currrent world scale is NONE.");
            }
            return m_currentScale;
        }
        set
        {
            if (value.Equals(WorldScales.NONE))
            {
                UnityEngine.Debug.LogError("[ScaleManager] Can't change world scale to NONE.");
                return;
            }
            // Setting the same scale again sends no signal.
            if (m_currentScale == value)
            {
                return;
            }
            WorldScales previousScale = m_currentScale;
            m_currentScale = value;
            if (SignalManager.WorldScaleChanged != null)
            {
                SignalManager.WorldScaleChanged(previousScale, m_currentScale);
            }
        }
    }

    /// <summary>
    /// True only at SCALE4; InputManager uses it to keep the jump button hidden.
    /// </summary>
    public bool IsInSpace
    {
        get
        {
            return m_currentScale == WorldScales.SCALE4;
        }
    }
    #endregion // Public Property

    #region Method

    public static WorldScales GetNextScale(WorldScales scale)
    {
        List<WorldScales> scales = Utility.GetEnumValues<WorldScales>();
        if (scales == null || scales.Count == 0)
        {
            UnityEngine.Debug.LogError("[ScaleManager] Can't find scale enums, failed to get next scale.");
            return scale;
        }
        // Sorted by underlying value, so next and previous follow numeric order rather than the
        // order GetEnumValues returns.
        scales = scales.OrderBy(s => s).ToList();
        int index = scales.FindIndex(s => s.Equals(scale));
        if (index < 0)
        {
            UnityEngine.Debug.LogError("[ScaleManager] Can't find scale " + scale.ToString() + ", failed to get next scale.");
            return scale;
        }
        int nextIndex = (index + 1) % scales.Count;
        // Wrapping past either end lands on a bound value, so the input comes back and the scale
        // stops at the ends instead of cycling.
        if (scales[nextIndex] <= WorldScales.NONE || scales[nextIndex] >= WorldScales.SCALE_LAST_VALUE)
        {
            return scale;
        }

        return scales[nextIndex];
    }

    public static WorldScales GetPreviousScale(WorldScales scale)
    {
        List<WorldScales> scales = Utility.GetEnumValues<WorldScales>();
        if (scales == null || scales.Count == 0)
        {
            UnityEngine.Debug.LogError("[ScaleManager] Can't find scale enums, failed to get previous scale.");
            return scale;
        }
        scales = scales.OrderBy(s => s).ToList();
        int index = scales.FindIndex(s => s.Equals(scale));
        if (index < 0)
        {
            UnityEngine.Debug.LogError("[ScaleManager] Can't find scale " + scale.ToString() + ", failed to get previous scale.");
            return scale;
        }
        // Count is added before the modulo so index 0 maps to the last entry instead of -1.
        int previousIndex = (index - 1 + scales.Count) % scales.Count;
        if (scales[previousIndex] <= WorldScales.NONE || scales[previousIndex] >= WorldScales.SCALE_LAST_VALUE)
        {
            return scale;
        }

        return scales[previousIndex];
    }

    #endregion

    #region Base MonoBehaviour Method

    protected override void Start()
    {
        base.Start();

        // Invokes update method for the first time.
        if (SignalManager.WorldScaleChanged != null)
        {
            // Both arguments are the same scale, marking a first-time update rather than a change.
            SignalManager.WorldScaleChanged(m_currentScale, m_currentScale);
        }
    }

    void Update()
    {
    }

    #endregion
}
