/// <summary>
/// Serializable snapshot of a Building for saving. GrabBuildingData copies its identity, level,
/// multiplier amount, position and rotation into its own fields, plus the used amount and drain
/// countdown of each of its Gives.
/// </summary>
[System.Serializable]
public class BuildingSave
{
    public int ID = -1;
    public int BaseBuildingID;
    public string Name;
    public int Level;
    public int MultiAmount;

    public Vector3Class Position;
    public Vector3Class Rotation;

    public GiveSave[] Gives;

    [System.Serializable]
    public class GiveSave
    {
        public Building.GiveType Type;
        public int UsedAmount;
        public float DrainCountDown;
    }

    public void GrabBuildingData(Building building)
    {
        ID = building.ID;
        BaseBuildingID = building.BaseBuildingID;
        Name = building.PublicFacingName;
        Level = building.CurrLevel;
        // A building without a Multiplier saves 0.
        MultiAmount = building.Multiplier != null ? building.Multiplier.MultiAmount : 0;

        Position = CopyVector(building.buildingPosition);
        Rotation = CopyVector(building.buildingRotation);

        // Null Gives saves as an empty array rather than null.
        int givesLength = building.Gives != null ? building.Gives.Length : 0;
        Gives = new GiveSave[givesLength];
        for (int i = 0; i < givesLength; i++)
        {
            Gives[i] = new GiveSave();
            Gives[i].Type = building.Gives[i].Type;
            Gives[i].UsedAmount = building.Gives[i].UsedAmount;
            Gives[i].DrainCountDown = building.Gives[i].DrainTimeCountdown;
        }
    }

    static Vector3Class CopyVector(Vector3Class from)
    {
        // A new Vector3Class is made every time, so the save never shares the building's object; a
        // null source saves a default vector.
        Vector3Class to = new Vector3Class();
        if (from != null)
            to.SetVector(from.Value());
        return to;
    }
}
