/*
 * Callback signature carrying an integer direction and a speed percentage.
 */
using UnityEngine;

public delegate void HorizontalEvent(int direction, float speedPercent);
