/// <summary>
/// Uses InteractionHelperBase's behaviour unchanged, as its own component type.
/// </summary>
public class BuildingInteractionHelper : InteractionHelperBase
{
}
