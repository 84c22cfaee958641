/*
 * Five rarity levels, ordered Common to Legendary, implicitly numbered 0 through 4.
 */
using UnityEngine;

public enum RarityNames
{
    Common, 
    Uncommon,
    Rare,
    Epic,
     Legendary
}
