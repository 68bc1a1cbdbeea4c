/// <summary>
/// Flat serializable copy of a Chicken for saving, filled by GrabChickenData. It also stores the
/// favourite interaction type taken from the chicken's bio.
/// </summary>
[System.Serializable]
public class ChickenSave
{
    [UnityEngine.Tooltip("The chicken's slot in ChickenHandler.Chickens, -1 = no chicken")]
    public int ID = -1;
    public bool IsAssigned;
    public int CoopID = -1;
    public bool IsInCoop;

    public string Name;
    public Chicken.ChickenRarity Rarity;
    public int HappinessAffector;
    public int FoodNeeded;
    public int WaterNeeded;
    public float EggQuality;
    public AIInteractionEnum FavType;

    public Vector3Class Position;

    public void GrabChickenData(Chicken chicken)
    {
        // The pool index is found by reference, giving -1 if the chicken is not in the array. When
        // there is no ChickenHandler, the ID is left as it was.
        ID = ChickenHandler.instance != null ? System.Array.IndexOf(ChickenHandler.instance.Chickens, chicken) : ID;
        IsAssigned = chicken.isAssigned;
        CoopID = chicken.AssignedCoopID;
        IsInCoop = chicken.isInCoop;

        Name = chicken.Name;
        Rarity = chicken.Rarity;
        HappinessAffector = chicken.HappinessAffector;
        FoodNeeded = chicken.FoodNeeded;
        WaterNeeded = chicken.WaterNeeded;
        EggQuality = chicken.EggQuality;
        // A chicken without a bio saves None.
        FavType = chicken.myBio != null ? chicken.myBio.favType : AIInteractionEnum.None;

        // A fresh vector is made on each save; a chicken without SavePosition saves the default
        // vector.
        Position = new Vector3Class();
        if (chicken.SavePosition != null)
            Position.SetVector(chicken.SavePosition.Value());
    }
}
