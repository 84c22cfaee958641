using UnityEngine;

/// <summary>
/// Values are implicit and sequential from testTag at 0, so inserting a tag shifts every later
/// value. Unity serializes enum fields as ints, so saved tags would then read as different ones.
/// New tags go at the end, as s3_bldg32 does.
/// </summary>
public enum ObjectTag
{
	testTag,
	
	furniturebuilding,
	dominoobjects,
	
	flammable_t123,		// flammable, moves when CARRY
	unflammable_t45,	// unflammable, moves when CARRY
	hanging,			// TIER 5, moves if you are a certain size (??)
	scaleup,			// flipbook, changes to new thing after you CARRY at some scale

	ground,				// fixed, don't destroy
	trash,				// despawn at end of level

	rocketing,			// space object, goes up quickly and then disappear
	

	roofornament,		// object, sits on a roof of a building in s3 level

	s3_bldg4,			// s3 building, 1/2 (128?) of a column
	s3_bldg8,			// s3 building, 1 (256?) of a column
	s3_bldg16,			// s3 building, 2-3 (512?) of a column
	
	animal,				
	flying,				// (s4 only?) flies around in slate
	
	recursivesign,
	activebackground,	// background objects that don't react to CARRY

	negativeobject,		// objects that give lose control, etc

	s2_windows,			// window on s2 window? (flammable)
	s2_doors,			// door (flammable)
	s2_billboards,		// billboards (flammable)
	vehicles,			// cars,planes,etc
	swinging,			// swinging abounds
	polelights,			// lightpoles that emit lights
	s3_monuments,		// s3 monuments (unflammable large)
	s3_moai_set,		// s3 moai
	s3_bldg_procedural,	// s3 procedural building blocks
	s3_highfliers,		// s3 billboards, helicopters, etc
	s1_bedroom,         // s1 object located in the bedroom
	s1_bathroom,             // s1 object located only in the bathroom
	
	s3_bldg32			//tall tower buildings
}
