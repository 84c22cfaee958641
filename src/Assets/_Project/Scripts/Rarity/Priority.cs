/*
 * Three priority levels valued 0, 5 and 10, leaving numeric gaps between them.
 */
using UnityEngine;

public enum Priority
{
    Low = 0,
    Median = 5,
    High = 10
}
