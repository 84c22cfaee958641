/*
 * Special object text kinds, with None as the default zero value first.
 */
using UnityEngine;

public enum SpecialObjectTextType
{
	None,
	OtherFlames,
	GoTThrone,
	PrototypeCameo,
    AdditionalInstructions,
    DeathByWater,
	Xmas
}
