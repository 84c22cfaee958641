using UnityEngine;

/// <summary>
/// Values are size multipliers, not indices: SCALE3 is 8 times SCALE2.
/// </summary>
public enum WorldScales
{
	NONE = 0,		// not defined
	SCALE1 = 1,		// s1 building scale (for stuff in house)
	SCALE2 = 4,		// s2 building scale (for normal town)
	SCALE3 = 32,	// s3 building scale (for high rises)
	SCALE4 = 128,	// s4 building scale (for global)
	SCALE_LAST_VALUE = 10000 // Infinity;
}
