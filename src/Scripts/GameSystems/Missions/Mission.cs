/*
 * Serializable record for one mission, laid out as an Odin table row: its ID, tier, unlock chain,
 * progress flags, an optional Steam achievement, and nested requirement and reward settings.
 * UnlockID is hidden in the inspector once Unlocked is set.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using static Chicken;
using static Building;
using UnityEngine.Serialization;

[System.Serializable]
public class Mission
{
    [PropertyTooltip("The ID of the Mission, set automatically.")]
    [TableColumnWidth(25)]
    public int ID;

    [PropertyTooltip("The Name of the Mission, this should state how to complete it.")]
    [TableColumnWidth(300)]
    public string Name;
    
    [PropertyTooltip("The tier of this Mission")]
    [TableColumnWidth(25)]
    public int Tier;

    [PropertyTooltip("Is this Mission unlocked(visible to the player)?")]
    [TableColumnWidth(75)]
    public bool Unlocked;

    [PropertyTooltip("The ID of the Mission the player must complete to unlock this Mission.")]
    [TableColumnWidth(75)]
    [HideIf("Unlocked", true)]
    public int UnlockID;
    
    /// <summary>
    /// Ready and Completed are separate flags, so a mission can be ready to turn in while not yet
    /// completed.
    /// </summary>
    [PropertyTooltip("Is this Mission ready for the player to turn in?")]
    [TableColumnWidth(50)]
    public bool Ready;

    [PropertyTooltip("Has this Mission been completed?")]
    [TableColumnWidth(75)]
    public bool Completed;

    public bool HasSteamAchievement = false;

    /// <summary>
    /// Shown in the inspector only when HasSteamAchievement is true.
    /// </summary>
    [ShowIf("HasSteamAchievement", true)]
    public string SteamAchievementID;

    [TableColumnWidth(300)]
    public MissionRequirements Requirements;

    [TableColumnWidth(350)]
    public MissionRewards Rewards;
}
