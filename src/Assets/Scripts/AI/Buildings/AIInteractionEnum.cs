//What a chicken can do at a building (Building.aiHelperTyper), named after the state that does it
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
