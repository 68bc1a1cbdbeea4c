/*
 * Serializable reward settings for a mission: either a cash amount or a building to unlock, with
 * the inspector showing only the field that matches Type. Edits to Type, AutoDescription,
 * BuildingID or CashReward invoke SetDescription through Odin's OnValueChanged.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

[System.Serializable]
public class MissionRewards
{
    public enum RewardType
    {
        Cash,
        BuildingUnlock
    }

    [PropertyTooltip("A brief description of the Reward.")]
    public string RewardDescription;

    [PropertyTooltip("Should this Mission automatically describe the rewards? Only uncheck this if the description needs formatting")]
    [OnValueChanged("SetDescription")]
    public bool AutoDescription = true;

    [PropertyTooltip("What this Mission should reward the player.")]
    [OnValueChanged("SetDescription")]
    public RewardType Type;

    /// <summary>
    /// Read by ShowIf by name to pick the visible reward field; the setters ignore the value.
    /// </summary>
    bool RewardCash { get { return Type == RewardType.Cash; } set {return; } }
    bool RewardBuilding { get { return Type == RewardType.BuildingUnlock; } set { return;} }

    [PropertyTooltip("The Building this Mission should unlock.")]
    [ShowIf("RewardBuilding", true)]
    [ValueDropdown("BaseBuildings")]
    [OnValueChanged("SetDescription")]
    public int BuildingID;

    [PropertyTooltip("The amount of cash this Mission should reward.")]
    [ShowIf("RewardCash", true)]
    [OnValueChanged("SetDescription")]
    public int CashReward;

    void SetDescription()
    {
    }
}
