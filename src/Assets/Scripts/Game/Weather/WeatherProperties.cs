/*
 * Serializable settings for one weather phase, set in the Inspector: when it happens, how long it
 * lasts, its happiness bonus and its rain chance.
 */
using UnityEngine;

[System.Serializable]
public class WeatherProperties
{
    public enum Forecast
    {
        Clear,
        Raining
    };

    public string Name;
    public WeatherTimeOfDayProperties.Time TimeOfDay;

    [Tooltip("How long this phase lasts, in game seconds")]
    public float Duration;

    [Tooltip("Added to the farm's happiness while this phase lasts (GameController.CurrentGlobalHappinessBuff)")]
    public int HappinessBuff;

    [Range(0.0f, 1.0f)]
    [Tooltip("The chance it rains when this phase starts")]
    public float RainChance;
}
