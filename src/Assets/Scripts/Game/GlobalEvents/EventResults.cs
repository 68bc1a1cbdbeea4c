/// <summary>
/// Carries an ended event's score, which defaults to the participant count.
/// </summary>
[System.Serializable]
public class EventResults
{
    public int score;

    public EventResults(int score)
    {
        this.score = score;
    }
}
