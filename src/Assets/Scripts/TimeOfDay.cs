using UnityEngine;

// The game's clock: seconds of play since the game started, read by the AI, the events and the weather.
// 0 is the very start, which the callers read as "never happened".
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
