//The time of day a weather phase belongs to
[System.Serializable]
public class WeatherTimeOfDayProperties
{
    public enum Time
    {
        Day,
        Night
    };
}
