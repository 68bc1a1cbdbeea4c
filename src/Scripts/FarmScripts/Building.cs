/*
 * Describes one building. It is either a template filled in the inspector, or a placed copy that
 * SetToDefault builds from a template or FromSave rebuilds from a BuildingSave plus its template.
 * Its Gives array of GiveClass entries holds what the building provides. Query methods scan that
 * array by GiveType, summing amounts or returning the first match, and the used-amount methods
 * change entries in place. Level cost and multiplier cost are derived values, recalculated by
 * SetToDefault and FromSave and kept in step by LevelUp and IncreaseMulti. Every method that loops
 * over Gives, except DoesGive, needs Gives to be non-null.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;


[System.Serializable]
public class Building : IBuilding
{
    public string Name;
    /// <summary>
    /// OptionalField lets binary deserialization accept older saved data that lacks this field,
    /// which is then left at its default.
    /// </summary>
    [OptionalField(VersionAdded = 3)]
    public string PublicFacingName;
    public string Description;

    [OptionalField(VersionAdded = 3)]
    public bool Unlocked;
    
    public enum BCategory
    {
        Farm,
        Fun,
        Water,
        Land
    };
    public enum GiveType 
    { 
        Space,
        Food,
        Water,
        Happiness,
        Incubation,
        EggStorage,
        Nothing,
        EggQuality,
        Drones
    };

    /// <summary>
    /// -1 means no ID has been assigned, and ResetEverything restores it.
    /// </summary>
    public int ID = -1;

    public int BaseBuildingID;

    [OptionalField(VersionAdded = 2)]
    public bool ShouldUpdate;

    [Tooltip("A pointer that controls what prefab to use for this building. This points to an object in the BuildingPrefabs array")]
    public int PrefabPointID;

    [Tooltip("The level the Farm needs to be to purchase this building")]
    public int RequiredFarmLevel;

    [Tooltip("The Base cost of this building, used in first purchase and cost calculations. Only used for Base Buildings")]
    public int BaseCost;

    [Tooltip("How many of these buildings are there. Only used for Base Buildings")]
    public int Amount;

    [Tooltip("The current cost of the building, (BaseCost*(1.15*Amount). Only used for Base Buildings")]
    public int CurrCost;

    [Tooltip("The Type, Amount, UsedAmount and LevelAmount of whatever this building gives.")]
    public GiveClass[] Gives;

    [Tooltip(" Controls multipliers on this building")]
    public MultiClass Multiplier;

    [Tooltip("The category of this building")]
    public BCategory Category;

    [Tooltip("The Current Level of the building.")]
    public int CurrLevel;

    [Tooltip("The Max Level of the building.")]
    public int MaxLevel;

    [Tooltip("The Base Cost of Leveling the building.")]
    public int LevelBaseCost;
    
    [Tooltip("How much the Level cost should increase per level. (Multiplier)")]
    public float LevelCostIncreaser;

    [Tooltip("The Current Cost of Leveling the building, (CurrLevel*(LevelCostIncreaser*CurrLevel)).")]
    public int LevelCurrCost;

    //Coded info related to the chicken giving bonus.
    public bool GiveMaxLevelBonus;
    /// <summary>
    /// The inspector shows this only while GiveMaxLevelBonus is true. DoesGive and both
    /// GiveAmountOf methods add it only once AtMaxLevel also holds.
    /// </summary>
    [Sirenix.OdinInspector.ShowIf("GiveMaxLevelBonus", true)]
    [OptionalField(VersionAdded = 3)]
    public GiveClass MaxLevelBonus;
    //End chicken giving bonus


    public Vector3Class buildingPosition;
    public Vector3Class buildingRotation;


    public Vector3Class[] interactionPoints;
    public bool pointsSet;

    /// <summary>
    /// Worked out from CurrLevel and MaxLevel on every read, and the setter discards any assigned
    /// value. With MaxLevel 0 it is true from level 0.
    /// </summary>
    public bool AtMaxLevel {
        get
        {
            if (CurrLevel >= MaxLevel) return true;
            return false;
        }
        set
        {
            
        }
    }

    public int IncEggID;

    public AIInteractionEnum aiHelperTyper;


    public string[] chickenBios;


    /// <summary>
    /// Example: BaseCost 100 and Amount 2 give 100 * (1.5 * 2) = 300, and Amount 1 gives 150. An
    /// Amount of 0 or below keeps CurrCost at BaseCost.
    /// </summary>
    public void CalcBaseCurrCost()  //This calculates the new cost for buying a building
    {
        float temp_Amount = Amount;
        if (Amount > 0)
        {
            CurrCost = Mathf.RoundToInt(BaseCost * (1.5f * temp_Amount));    //The 1.5f here is the multiplier, adjust as neccesary
        }
        else
            CurrCost = BaseCost;

    }


    /// <summary>
    /// Levels 0 and 1 both cost LevelBaseCost; above that the cost is LevelBaseCost *
    /// LevelCostIncreaser * (CurrLevel - 1). Example: base 50, increaser 1.5 and CurrLevel 3 give
    /// 50 * 1.5 * 2 = 150.
    /// </summary>
    public void CalcLevelCost()
    {
        //Multiplies the level cost by the level you are going to be

        if (CurrLevel > 0)
        {
            if (CurrLevel ==1)
                LevelCurrCost = LevelBaseCost;
            else
                LevelCurrCost = Mathf.RoundToInt(LevelBaseCost * (LevelCostIncreaser * (CurrLevel-1)));
        }
        else
            LevelCurrCost = LevelBaseCost;
        

    }

    /// <summary>
    /// Example: MultiBaseCost 10 and MultiAmount 3 give 10 * (2 * 3) = 60, while MultiAmount 0
    /// gives 0. Multiplier must be non-null even when UseMulti is false.
    /// </summary>
    public void CalcMultiCost()
    {
        if(Multiplier.UseMulti)
        {
            Multiplier.MultiCurrCost = Mathf.RoundToInt(Multiplier.MultiBaseCost * (2 * Multiplier.MultiAmount));
        }
    }

    public bool DoesGive(GiveType type)
    {
        // A match in Gives returns before the max-level bonus is checked.
        if (Gives == null) return false;
        for (int i = 0; i < Gives.Length; i++)
        {
            if(Gives[i].Type == type)
            {
                return true;
            }
        }
        if (GiveMaxLevelBonus && AtMaxLevel)
        {
            if (MaxLevelBonus.Type == type)
                return true;
        }
        return false;
    }

    public bool DoesDrain()
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].DoesDrain)
            {
                return true;
            }
        }
        return false;
    }

    public void UpdateDrains()
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].DoesDrain)
            {
                Gives[i].UpdateDrainTimer();
            }
        }
    }

    public void StartDrains()
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].DoesDrain)
            {
                Gives[i].CalculateNextDrainTime();
            }
        }
    }

    public void LoadDrains()
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].DoesDrain)
            {
                Gives[i].LoadDrainTime();
            }
        }
    }


    /// <summary>
    /// Only the first draining entry decides the result: true when its UsedAmount is zero or less,
    /// false when no entry drains. Refilling and LevelUp set that UsedAmount back to GiveAmount.
    /// </summary>
    public bool CompletelyDrained()
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].DoesDrain)
            {
                if (Gives[i].UsedAmount <= 0)
                {
                    return true;
                }
                else
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Decides on the first entry of the type alone, but compares it with the total for the type
    /// plus any max-level bonus. Example: one Food entry of 10 with a Food bonus of 5 at max level
    /// counts as filled only at UsedAmount 15.
    /// </summary>
    public bool CompletelyFilled(GiveType type)
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if(Gives[i].Type == type)
            {
                if (Gives[i].UsedAmount >= GiveAmountOf(type))
                {
                    return true;
                }
                else
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when nothing drains, so FromSave only calls it after DoesDrain succeeds.
    /// </summary>
    public GiveClass DrainingClass()
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].DoesDrain)
            {
                return Gives[i];
            }
        }
        return null;
    }


    public GiveClass GrabGiveClass(GiveType type)
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if(Gives[i].Type == type)
            {
                return Gives[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Example: Space entries of 4 and 6 plus a Space bonus of 2 give 12 at max level, and 10 below
    /// it.
    /// </summary>
    public int GiveAmountOf(GiveType type)    //This asks if our building specifically gives the type given and if it does, tell us how much it has
    {
        int tempReturn = 0;
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].Type == type)
            {
                tempReturn += Gives[i].GiveAmount;
            }
        }

        if (GiveMaxLevelBonus && AtMaxLevel)
        {
            if (MaxLevelBonus.Type == type)
                tempReturn += MaxLevelBonus.GiveAmount;
        }

        return tempReturn;
    }

    /// <summary>
    /// Sums FloatGiveAmount, the value LevelUp grows in place of GiveAmount for entries whose
    /// GiveAmount is 0.
    /// </summary>
    public float GiveAmountOfFloat(GiveType type)
    {
        float tempReturn = 0;
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].Type == type)
            {
                tempReturn += Gives[i].FloatGiveAmount;
            }
        }

        if (GiveMaxLevelBonus && AtMaxLevel)
        {
            if (MaxLevelBonus.Type == type)
                tempReturn += MaxLevelBonus.FloatGiveAmount;
        }

        return tempReturn;
    }

    /// <summary>
    /// Unlike GiveAmountOf, the max-level bonus is never added.
    /// </summary>
    public int UsedAmountOf(GiveType type)  //This works exactly like the GiveAmountOf except for UsedAmount. 
    {
        int tempReturn = 0;
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].Type == type)
            {
                tempReturn += Gives[i].UsedAmount;
            }
        }

        return tempReturn;
    }

    /// <summary>
    /// Leaves out the max-level bonus, and goes negative if UsedAmount was forced above GiveAmount.
    /// Example: give 10 and used 3 leave 7.
    /// </summary>
    public int FreeAmountOf(GiveType type)  //This asks how much is free
    {
        int tempReturn = 0;
        int tempUsedReturn = 0;
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].Type == type)
            {
                tempReturn += Gives[i].GiveAmount;
                tempUsedReturn += Gives[i].UsedAmount;                
            }
        }

        return tempReturn - tempUsedReturn;
    }

    /// <summary>
    /// Returns the first matching entry's LevelAmount, not a sum.
    /// </summary>
    public int LevelAmountOf(GiveType type) //This asks if our building specifically gives the type given and if it does, tell us the level amount for it
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].Type == type)
            {
                return Gives[i].LevelAmount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Each matching entry is capped at GiveAmountOf, the total across entries plus any bonus, not
    /// at its own GiveAmount. Example: total 10, used 8 and amountUsed 5 give 10. A negative
    /// amountUsed is added with no floor at zero.
    /// </summary>
    public void UpdateUsedAmount(int amountUsed, GiveType type)   //This just updates the amount of stuff that has been used. This one doesn't force it, it just says YES I've used something, deal with it  
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].Type == type)
            {
                if (Gives[i].UsedAmount + amountUsed <= GiveAmountOf(type))
                {
                    Gives[i].UsedAmount += amountUsed;
                }
                else
                    Gives[i].UsedAmount = GiveAmountOf(type);
            }
        }
    }

    /// <summary>
    /// Nothing caps the value, and every matching entry gets the same number.
    /// </summary>
    public void ForceUsedAmount(int ForceToAmount, GiveType type)   //This will force whatever "UsedAmount" is, used only for certain uses
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].Type == type)
            {
                Gives[i].UsedAmount = ForceToAmount;
            }
        }
    }

    /// <summary>
    /// Each matching entry is set to its own GiveAmount, without the bonus, and gets a new drain
    /// time whether it drains or not.
    /// </summary>
    public void RefillUsedAmount(GiveType type)  //Used for egg incubators and other things, will refill used amount to the Give Amount
    {
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].Type == type)
            {
                Gives[i].UsedAmount = Gives[i].GiveAmount;
                Gives[i].CalculateNextDrainTime();
            }
        }
    }

    public void ResetUsedAmount(GiveType type) //This is a reset, there is probably a quicker way of doing this. This will just set the used amount to zero.
    {
        for(int i =0; i < Gives.Length; i++)
        {
            if(Gives[i].Type == type)
            {
                Gives[i].UsedAmount = 0;
            }
        }
    }

    //This is a important function that is only used for saving to file... the Building from file only saves the needed values.
    public void SetToDefault(Building dBuilding)
    {
        // Each entry is a new GiveClass built from the template entry, so assignments here do not
        // touch the template's objects.
        Gives = new GiveClass[dBuilding.Gives.Length];
        for (int i = 0; i < Gives.Length; i++)
        {
            Gives[i] = new GiveClass(dBuilding.Gives[i]);
        }

        Multiplier = new MultiClass(dBuilding.Multiplier);
        Category = dBuilding.Category;
        CurrLevel = dBuilding.CurrLevel;
        MaxLevel = dBuilding.MaxLevel;
        Name = dBuilding.Name;
        // BaseBuildingID points at the template, while ID, Amount, BaseCost and position keep
        // their current values.
        BaseBuildingID = dBuilding.ID;
        Description = dBuilding.Description;
        LevelBaseCost = dBuilding.LevelBaseCost;
        LevelCostIncreaser = dBuilding.LevelCostIncreaser;
        PrefabPointID = dBuilding.PrefabPointID;
        aiHelperTyper = dBuilding.aiHelperTyper;
        ShouldUpdate = dBuilding.ShouldUpdate;
        GiveMaxLevelBonus = dBuilding.GiveMaxLevelBonus;
        // Without the flag, MaxLevelBonus keeps its previous value, which nothing reads while the
        // flag is false.
        if (GiveMaxLevelBonus)
        {
            MaxLevelBonus = new GiveClass(dBuilding.MaxLevelBonus);
        }

        IncEggID = -1;

        CalcLevelCost();
        CalcMultiCost();
    }

    //This stores the values saved in the Save Structure, this will check how the multi works and re-applies the multiplier 
    //Basically it checks the stored info and re-calculates it
    public void FromSave(BuildingSave save, Building baseBuilding)
    {
        ID = save.ID;
        BaseBuildingID = save.BaseBuildingID;
        PublicFacingName = save.Name;
        CurrLevel = save.Level;
        // Saved entries are matched by index. Used amount and drain countdown are restored only
        // when the type at that index agrees; otherwise the template's values stay.
        Gives = new GiveClass[baseBuilding.Gives.Length];
        for (int i = 0; i < Gives.Length; i++)
        {
            Gives[i] = new GiveClass(baseBuilding.Gives[i]);
            if (i < save.Gives.Length)
            {
                if (Gives[i].Type == save.Gives[i].Type)
                {
                    Gives[i].UsedAmount = save.Gives[i].UsedAmount;
                    Gives[i].DrainTimeCountdown = save.Gives[i].DrainCountDown;
                }
            }
            else
            {
                // Entries beyond the saved list start with nothing used.
                Gives[i].UsedAmount = 0;
            }

            // GiveAmount is rebuilt from the level as the template amount plus LevelAmount for
            // each level above 1, counting levels only up to the entry's MaxLevel when that is
            // non-zero. Example: amount 10, LevelAmount 2 and CurrLevel 5 give 14 with MaxLevel 3,
            // or 18 with MaxLevel 0. This matches repeated LevelUp calls.
            if(Gives[i].MaxLevel != 0)
            {
                if(CurrLevel >= Gives[i].MaxLevel)
                {
                    Gives[i].GiveAmount = baseBuilding.Gives[i].GiveAmount + (baseBuilding.Gives[i].LevelAmount * (Gives[i].MaxLevel-1));
                }
                else
                {
                    Gives[i].GiveAmount = baseBuilding.Gives[i].GiveAmount + (baseBuilding.Gives[i].LevelAmount * (CurrLevel-1));
                }
            }
            else
            {
                Gives[i].GiveAmount = baseBuilding.Gives[i].GiveAmount + (baseBuilding.Gives[i].LevelAmount * (CurrLevel - 1));
            }
            //A float give (Egg Quality) takes its level gain in the float amount, as LevelUp grows it
            if (baseBuilding.Gives[i].GiveAmount == 0 && baseBuilding.Gives[i].FloatGiveAmount > 0)
            {
                // Example: a float of 1.5 with LevelAmount 1 at CurrLevel 3 gets GiveAmount 2,
                // which moves into the float for 3.5 and leaves GiveAmount at 0.
                Gives[i].FloatGiveAmount += Gives[i].GiveAmount;
                Gives[i].GiveAmount = 0;
            }
            

            
        }

        buildingPosition = save.Position;
        buildingRotation = save.Rotation;

        // Multi becomes the template value plus MultiIncreaseAmount for each saved purchase, the
        // same as calling IncreaseMulti that many times. Example: 1 + 0.5 * 4 = 3.
        Multiplier = new MultiClass(baseBuilding.Multiplier);
        if(Multiplier.UseMulti)
        {
            Multiplier.MultiAmount = save.MultiAmount;
            Multiplier.Multi += Multiplier.MultiIncreaseAmount * Multiplier.MultiAmount;
        }
        
        Category = baseBuilding.Category;
        MaxLevel = baseBuilding.MaxLevel;
        Name = baseBuilding.Name;
        // Overwrites the saved BaseBuildingID set above with the template's ID.
        BaseBuildingID = baseBuilding.ID;
        Description = baseBuilding.Description;
        LevelBaseCost = baseBuilding.LevelBaseCost;
        LevelCostIncreaser = baseBuilding.LevelCostIncreaser;
        PrefabPointID = baseBuilding.PrefabPointID;
        aiHelperTyper = baseBuilding.aiHelperTyper;
        ShouldUpdate = baseBuilding.ShouldUpdate;
        GiveMaxLevelBonus = baseBuilding.GiveMaxLevelBonus;
        if (GiveMaxLevelBonus)
        {
            MaxLevelBonus = new GiveClass(baseBuilding.MaxLevelBonus);
        }
        // The first draining entry takes the template's DrainTime before LoadDrains runs.
        if (baseBuilding.DoesDrain())
        {
            DrainingClass().DrainTime = baseBuilding.DrainingClass().DrainTime;
            LoadDrains();
        }

        IncEggID = -1;

        CalcLevelCost();
        CalcMultiCost();
    }

    //Simple Level Up function
    public void LevelUp()
    {
        // The level rises first, so the cap test uses the new level. An entry grows on each level
        // from 2 up to its MaxLevel, or on every level when MaxLevel is 0. Nothing here stops
        // CurrLevel going past the building's MaxLevel.
        CurrLevel++;
        for (int i = 0; i < Gives.Length; i++)
        {
            if (Gives[i].MaxLevel == 0 || CurrLevel <= Gives[i].MaxLevel)
            {
                if (Gives[i].GiveAmount == 0 && Gives[i].FloatGiveAmount > 0)
                {
                    Gives[i].FloatGiveAmount += Gives[i].LevelAmount;
                }
                else
                {
                    Gives[i].GiveAmount += Gives[i].LevelAmount;
                }
            }

            if (Gives[i].DoesDrain)
            {
                // Draining entries are refilled to the current GiveAmount on every level up, even
                // past their cap.
                Gives[i].UsedAmount = Gives[i].GiveAmount;
            }
        }

        CalcLevelCost();
    }

    //Increases the multiplier by the designated amount for every level
    public void IncreaseMulti()
    {
        // Example: Multi 1, increase 0.25 and MultiBaseCost 10 become Multi 1.25, MultiAmount 1
        // and cost 20.
        if(Multiplier.UseMulti)
        {
            Multiplier.Multi += Multiplier.MultiIncreaseAmount;
            Multiplier.MultiAmount++;
            CalcMultiCost();
        }
    }

    public void SetInteractionPoints(Vector3[] points)
    {
        interactionPoints = new Vector3Class[points.Length];
        for (int i = 0; i < interactionPoints.Length; i++)
        {
            interactionPoints[i] = new Vector3Class();
            interactionPoints[i].SetVector(points[i]);
        }
        pointsSet = true;
    }

    /// <summary>
    /// Amount, BaseCost, CurrCost, Unlocked, PublicFacingName, MaxLevelBonus and the interaction
    /// points are left untouched.
    /// </summary>
    public void ResetEverything()
    {
        ID = -1;
        CurrLevel = 0;
        MaxLevel = 0;
        Name = string.Empty;
        BaseBuildingID = -1;
        Description = string.Empty;
        LevelBaseCost = 0;
        LevelCostIncreaser = 0;
        PrefabPointID = -1;
        aiHelperTyper = AIInteractionEnum.None;
        ShouldUpdate = false;
        GiveMaxLevelBonus = false;
        IncEggID = -1;
        buildingPosition = new Vector3Class();
        buildingRotation = new Vector3Class();
        // An empty array, not null, keeps the Gives-scanning methods from throwing; they then
        // report nothing given.
        Gives = new GiveClass[0];
        Multiplier = new MultiClass();
        Debug.Log("Resetting everything");
    }



}
