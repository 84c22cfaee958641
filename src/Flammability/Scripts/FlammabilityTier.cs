using UnityEngine;

// Notes:
// FIRE RESISTANCE TIERS aka TEMPERATURE TIER
// doesn't (currently) directly relate to resistant objects
// uses the numbers that was used for "resistant" tiers before
// TIER1 really doesn't exist, just turn flammable off or use FIX or RENDERONLY at first
// There is stuff like invisible signs that you can CARRY to make exceptions
public enum FlammabilityTier
{
	/// <summary>
	/// Values are zero-based, so casting gives the tier minus one; TIER5 is 4.
	/// </summary>
	TIER1 = 0, // autocombust!
	TIER2 = 1,
	TIER3 = 2,
	TIER4 = 3,
	TIER5 = 4,
}
