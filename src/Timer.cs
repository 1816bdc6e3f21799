using System.Collections;
using UnityEngine;

public static class Timer
{
    /// <summary>
    /// Seconds between two movement jumps.
    /// </summary>
    public static float moveStep = 0.02f;

    /// <summary>
    /// Waits in unscaled time, so it runs on while Time.timeScale is 0.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }
}
