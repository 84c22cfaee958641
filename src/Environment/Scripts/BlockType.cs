/*
 * Block kinds grouped by tens: house, streets and town, city, country and ocean, then space.
 */
using UnityEngine;

public enum BlockType
{
		InsideHouse = 10,
		OutsideHouse = 11,

		Streets = 20,
		Town = 21,
		
		City = 30,
		Country = 31,
		Ocean = 32,
		
		OuterSpace = 40,
}
