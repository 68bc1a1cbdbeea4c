/*
 * Serializable data for one slot of the chicken pool: its identity, rarity, coop, needs and egg
 * quality, plus its bio and last saved position.
 */
using UnityEngine;

[System.Serializable]
public class Chicken
{
    public enum ChickenRarity
    {
        /// <summary>
        /// The value order matters: ChickenMenu sorts by it, and BuildingInScene.ShowEgg uses it as
        /// an array index.
        /// </summary>
        Normal,
        Rare,
        Golden
    };

    public string Name;
    public ChickenRarity Rarity;

    [Tooltip("Is this slot of the pool a chicken living on the farm")]
    public bool isAssigned;

    [Tooltip("Is the chicken inside its coop (inactive in the scene)")]
    public bool isInCoop;

    [Tooltip("The coop this chicken lives in, an index into GameController.Buildings")]
    public int AssignedCoopID = -1;

    [Tooltip("Added to the farm's happiness, below 0 it adds to unhappiness")]
    public int HappinessAffector;
    public int FoodNeeded;
    public int WaterNeeded;

    [Tooltip("Added to the worth of every egg sold")]
    public float EggQuality;

    public ChickenBio myBio;

    //Where the chicken was when the game saved
    public Vector3Class SavePosition;
}
