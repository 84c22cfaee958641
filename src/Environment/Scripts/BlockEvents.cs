/*
 * Callback signatures for block generation over a horizontal span, position updates and world
 * scale changes.
 */
using UnityEngine;

public delegate void BlockGenerateEvent(EnvironmentModel environment, float leftBound, float rightBound);
public delegate void PositionUpdateEvent(Vector3 position);
public delegate void ScaleChangeEvent(WorldScales fromScale, WorldScales toScale);
