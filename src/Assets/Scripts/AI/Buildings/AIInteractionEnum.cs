/// <summary>
/// Building activities a chicken can do; ChickenBio's favType picks one.
/// </summary>
public enum AIInteractionEnum
{
    None,
    Eat,
    Drink,
    Perch,
    PlayInPond,
    TakeBath,
    JukeBox,
    PlayInPool,
    PlayInPark,
    ArcadeCabinet,
    Chess
}
