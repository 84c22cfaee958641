/*
 * Carries a rarity value set in the Inspector; it has no behaviour of its own.
 */
using UnityEngine;

public class RarityControl : MonoBehaviour 
{
    public RarityNames Rarity;
}
