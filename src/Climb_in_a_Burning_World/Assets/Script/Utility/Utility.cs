using System;
using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    // All values of an enum
    public static List<T> GetEnumValues<T>()
    {
        return new List<T>((T[])Enum.GetValues(typeof(T)));
    }

    // Moves a shown number toward the target by half the gap, at least 1
    public static void UpdateShow(ref int shown, int target)
    {
        int step = (target - shown) / 2;
        if (step == 0)
        {
            step = Math.Sign(target - shown);
        }
        shown += step;
    }

    // Moves a shown number toward the target by at most step, never past it
    public static void GetCloser(ref int shown, int target, int step)
    {
        if (shown < target)
        {
            shown = Mathf.Min(shown + step, target);
        }
        else
        {
            shown = Mathf.Max(shown - step, target);
        }
    }
}
