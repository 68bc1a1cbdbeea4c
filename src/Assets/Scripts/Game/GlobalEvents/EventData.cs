[System.Serializable]
public class EventData
{
    //How long the event lasts, in seconds
    public float eventTime;
}
