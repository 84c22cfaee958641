using UnityEngine;

/// <summary>
/// REGULAR is 0, so a default-initialized state reads as REGULAR, not STARTING.
/// </summary>
public enum GameStates
{
	REGULAR = 0, // Everything normal.
	STARTING, // Player just loaded the level, nothing has activated yet.
	TRANSITION, // Not currently from victory/loss, but a temporary caching state for spawning/destroying
}
