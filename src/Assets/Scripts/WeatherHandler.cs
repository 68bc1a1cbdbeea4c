/*
 * Cycles the day through the phases in AllWeather. Update moves to the next phase once the current
 * phase's Duration has passed on TimeOfDay's clock; after the last phase it wraps to phase 0 and
 * counts a day. Each new phase rolls rain from its RainChance. Every change goes through
 * ApplyWeather, which writes the phase's happiness buff, plus RainHappiness while raining, into
 * GameController. LoadWeather and FirstPlaySetup set a phase directly and restart its timer.
 */
using UnityEngine;

public class WeatherHandler : MonoBehaviour
{
    public static WeatherHandler instance;

    public GameController gameController;

    public WeatherProperties[] AllWeather;
    public int CurrentWeather;
    public WeatherProperties.Forecast CurrentForecast;

    [Tooltip("Added to the phase's happiness while it rains")]
    public int RainHappiness = -5;

    //When the current phase began
    float phaseStart;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        phaseStart = TimeOfDay.TotalTimeInSeconds;
        ApplyWeather();
    }

    void Update()
    {
        float duration = AllWeather[CurrentWeather].Duration;

        // A Duration of 0 or less holds the phase until it is loaded again.
        if (duration > 0 && TimeOfDay.TotalTimeInSeconds - phaseStart >= duration)
        {
            NextPhase();
        }
    }

    void NextPhase()
    {
        phaseStart = TimeOfDay.TotalTimeInSeconds;

        CurrentWeather++;

        //Round the clock, a new day
        if (CurrentWeather >= AllWeather.Length)
        {
            CurrentWeather = 0;
            gameController.TotalDays++;
        }

        // A RainChance of 0.3 gives about a 30% chance of rain for this phase.
        if (Random.Range(0f, 1f) < AllWeather[CurrentWeather].RainChance)
        {
            CurrentForecast = WeatherProperties.Forecast.Raining;
        }
        else
        {
            CurrentForecast = WeatherProperties.Forecast.Clear;
        }

        ApplyWeather();
    }

    //The weather's part of happiness, the next happiness calculation picks it up
    void ApplyWeather()
    {
        int buff = AllWeather[CurrentWeather].HappinessBuff;

        if (CurrentForecast == WeatherProperties.Forecast.Raining)
        {
            // A buff of 10 while raining, with the default -5, gives 5.
            buff += RainHappiness;
        }

        gameController.CurrentGlobalHappinessBuff = buff;
    }

    //New game: first phase, no rain
    public void FirstPlaySetup()
    {
        LoadWeather(0, WeatherProperties.Forecast.Clear);
    }

    public void LoadWeather(int weather, WeatherProperties.Forecast forecast)
    {
        // A saved phase out of range is clamped, e.g. 7 with 4 phases becomes 3.
        CurrentWeather = System.Math.Clamp(weather, 0, AllWeather.Length - 1);
        CurrentForecast = forecast;
        phaseStart = TimeOfDay.TotalTimeInSeconds;
        ApplyWeather();
    }
}
