/*
 * Four text categories: death, return, special object and universe.
 */
using UnityEngine;

public enum TextType {
	Death,
	Return,
	SpecialObject,
	Universe
}
