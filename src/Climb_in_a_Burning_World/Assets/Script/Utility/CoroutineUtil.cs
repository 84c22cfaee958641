using System.Collections;
using UnityEngine;

public static class CoroutineUtil
{
    // Waits in real time, whatever Time.timeScale is
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float endTime = Time.realtimeSinceStartup + time;
        while (Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }
    }
}
