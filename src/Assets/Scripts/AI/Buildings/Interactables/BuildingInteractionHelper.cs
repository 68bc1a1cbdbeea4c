/// <summary>
/// The helper of a building whose chickens just go to a free point and use it
/// (food, water, bath, jukebox, arcade cabinet, park, the farm gate...)
/// </summary>
public class BuildingInteractionHelper : InteractionHelperBase
{
}
