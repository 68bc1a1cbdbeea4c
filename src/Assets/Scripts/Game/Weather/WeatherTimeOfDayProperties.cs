/// <summary>
/// Wraps the Day/Night enum that weather phases use for their time.
/// </summary>
[System.Serializable]
public class WeatherTimeOfDayProperties
{
    public enum Time
    {
        Day,
        Night
    };
}
