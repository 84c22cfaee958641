/*
 * Callback signature with no parameters, passing no data to handlers.
 */
using UnityEngine;

public delegate void VerticalEvent();
