[System.Serializable]
public class ChickenBio
{
    //The activity this chicken loves, raises the chance of that action and it gets excited when one is built
    public AIInteractionEnum favType;
}
