/*
 * Seconds since play started, read from Unity's scaled Time.time.
 */
using UnityEngine;

public static class TimeOfDay
{
    public static float TotalTimeInSeconds
    {
        get
        {
            return Time.time;
        }
    }
}
