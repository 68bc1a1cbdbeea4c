/*
 * Serializable settings for what a mission tracks and how far the player has got. Type selects the
 * kind of goal, and private bool properties computed from Type and the sub-flags tell Odin's
 * ShowIf which fields to draw, so only the fields for the chosen goal appear. NeededAmount and
 * CurrentProgress hold the target and progress, and CurrentProgressPercentage turns them into a 0
 * to 1 fraction.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using static Chicken;
using static Mission;
using static Building;

[System.Serializable]
public class MissionRequirements
{
    /// <summary>
    /// The chosen value decides which of the fields below the inspector shows.
    /// </summary>
    public enum MissionType
    {
        ChickenAmount,
        FarmLevel,
        BuildingAmount,
        EggsSold,
        HappinessAmount,
        ResourceAmount,
        MaxUpgradeAmount
    }


    [PropertyTooltip("What this Mission needs to monitor for completion.")]
    public MissionType Type;
    
    [PropertyTooltip("Should this Mission count all Chickens, regardless of Rarity?")]
    [ShowIf("TypeChickenAmount", true)]
    public bool AllChickenRarities;

#pragma warning disable IDE0051 // Used to drive inspector drawer properties, which is looked at via reflection
    /// <summary>
    /// These private properties exist only so ShowIf can find them by name; their setters discard
    /// the value.
    /// </summary>
    bool TypeChickenAmount { get { return Type == MissionType.ChickenAmount; }  set { return;} }

    [PropertyTooltip("The Chicken Rarity this Mission will count.")]
    [ShowIf("TypeChickenAmountSpecificRarity", true)]
    public ChickenRarity ChickenRarity;
    /// <summary>
    /// True only for a chicken-count mission limited to a single rarity, which is when the
    /// ChickenRarity field is shown.
    /// </summary>
    public bool TypeChickenAmountSpecificRarity { get { if(TypeChickenAmount == true && AllChickenRarities == false) { return true; } else { return false; } } set { return; } }

    bool TypeFarmLevel { get { return Type == MissionType.FarmLevel; } set { return; } }
    bool TypeBuildingAmount { get { return Type == MissionType.BuildingAmount; } set { return; } }

    [ShowIf("TypeBuildingAmount", true)]
    public bool MultipleBuildings;

    [PropertyTooltip("The Building this Mission will count.")]
    [ShowIf("TypeBuildingAmountSolo", true)]
    [ValueDropdown("BaseBuildings")]
    public int BuildingID;

    /// <summary>
    /// One entry per building when MultipleBuildings is set, each with its own target, progress and
    /// completed flag.
    /// </summary>
    [System.Serializable]
    public struct BuildingIDMutlis
    {
        [HideInInspector]
        public ValueDropdownList<int> BaseBuildings;

        [ValueDropdown("BaseBuildings")]
        public int BuildingID;
        public int NeededAmount;

        [ReadOnly]
        public int CurrentAmount;

        public bool Completed;

    }


    [ShowIf("TypeBuildingAmountMultiple", true)]
    public BuildingIDMutlis[] BuildingIDs;

    /// <summary>
    /// Solo and Multiple cannot both be true, so for a building mission the inspector shows either
    /// BuildingID or BuildingIDs.
    /// </summary>
    bool TypeBuildingAmountSolo { get { return Type == MissionType.BuildingAmount && MultipleBuildings == false; } set { return; } }
    bool TypeBuildingAmountMultiple { get { return Type == MissionType.BuildingAmount && MultipleBuildings == true; } set { return; } }

    bool TypeEggsSold { get { return Type == MissionType.EggsSold; } set { return; } }
    bool TypeHappinessAmount { get { return Type == MissionType.HappinessAmount; } set { return; } }

    bool TypeResourceAmount { get { return Type == MissionType.ResourceAmount; } set { return; } }

    [ShowIf("TypeResourceAmount", true)]
    public bool AllResources;

    [ShowIf("TypeResourceAmountSpecificResource",true)]
    public GiveType ResourceType;

    bool TypeResourceAmountSpecificResource { get { if (TypeResourceAmount == true && AllResources == false) { return true; } else { return false; } } set { return; } }


    bool TypeMaxUpgradeAmount { get { return Type == MissionType.MaxUpgradeAmount; } set { return; } }
#pragma warning restore IDE0051 // Remove unused private members



    [PropertyTooltip("How much of the selected varaible the player needs to complete this Mission.")]
    public int NeededAmount;

    [PropertyTooltip("The player's current progress.")]
    [ReadOnly]
    public int CurrentProgress;
    
    /// <summary>
    /// For example, NeededAmount 10 with progress 4 gives 0.4 and progress 12 gives 1. A progress
    /// of 0 or less is returned unchanged, and a NeededAmount of 0 with positive progress hits the
    /// second branch and returns 1 without dividing.
    /// </summary>
    public float CurrentProgressPercentage()
    {
        float max = NeededAmount;
        float cP = CurrentProgress;

        if (cP <= 0)
        {
            return cP;
        }
        else if (cP >= max)
        {
            return 1;
        }
        else
        {
            return cP / max;
        }
    }
}
