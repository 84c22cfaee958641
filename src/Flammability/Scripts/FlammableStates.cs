using UnityEngine;

// Notes:
// Other stuff calls these "states", but it's actually flags or something?
// like it can be "NOTFLAMMABLE_FIX" and "BURNOUT" . Ignore the hints from the states names, and treat as separate modes.
// Also, the ordering matters for FlammableReaction, so i terribly advise against adding stuff in between :(
//
// NOTFLAMMABLE_FIX / CONSTANT means scene objects (that are explicitly assigned)
// we don't used this anymore and are trying to eliminate it

public enum FlammableStates
{
	/// <summary>
	/// Values run 0 to 5 in declaration order. Because NOTFLAMMABLE is 0, it is also the value of
	/// any field never assigned.
	/// </summary>
	NOTFLAMMABLE = 0, // default, not set
	NOTFLAMMABLE_KINEMATIC, // can CARRY, won't run physics (maybe not used?)
	NOTFLAMMABLE_FIX, // can't CARRY, won't run physics
	FLAMMABLE, // can CARRY, run physics
	ONFIRE, // visible fire, will just die 
	BURNOUT, // after ONFIRE, fire won't restart, might leave something behind
}
