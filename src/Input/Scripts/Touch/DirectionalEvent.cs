/*
 * Callback signature passing a two-dimensional direction vector to handlers.
 */
using UnityEngine;

public delegate void DirectionalEvent(Vector2 direction);
