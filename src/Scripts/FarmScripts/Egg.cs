using System;
using UnityEngine;

[System.Serializable]
public class Egg
{
    public Chicken.ChickenRarity EggRarity;

    [Tooltip("The cost of the first egg of this rarity, 0 = no egg selected")]
    public int BaseCost;
    [Tooltip("The cost of the next egg, (BaseCost*(1 + 0.5*SameRarity + 0.1*Others))")]
    public int currentCost;

    public int FoodNeeded;
    public int WaterNeeded;
    [Tooltip("The farm happiness needed to buy this egg")]
    public int HappinessNeeded;
    public int HappinessAffector;
    public float EggQuality;

    [Tooltip("Seconds to hatch the first egg of this rarity in a 1x incubator")]
    public float BaseHatchTime;
    [Tooltip("Seconds to hatch, (BaseHatchTime*(1 + 0.1*SameRarity)/IncubatorMulti)")]
    public float CalculatedHatchTime;
    [Tooltip("Seconds left until it hatches")]
    public float HatchCountdown;
    //The date (DateTime binary) the egg hatches, written on save so it keeps incubating while the game is closed
    public long HatchEndTime;

    public bool IsActive;
    public bool Hatched;

    public Egg() { }
    public Egg(Egg fromEgg)
    {
        EggRarity = fromEgg.EggRarity;
        BaseCost = fromEgg.BaseCost;
        currentCost = fromEgg.currentCost;
        FoodNeeded = fromEgg.FoodNeeded;
        WaterNeeded = fromEgg.WaterNeeded;
        HappinessNeeded = fromEgg.HappinessNeeded;
        HappinessAffector = fromEgg.HappinessAffector;
        EggQuality = fromEgg.EggQuality;
        BaseHatchTime = fromEgg.BaseHatchTime;
        CalculatedHatchTime = fromEgg.CalculatedHatchTime;
        HatchCountdown = fromEgg.HatchCountdown;
        HatchEndTime = fromEgg.HatchEndTime;
        IsActive = fromEgg.IsActive;
        Hatched = fromEgg.Hatched;
    }

    //Every chicken or egg of the same rarity makes the next one dearer, the rest of the flock a little
    public void CalculateCurrentCost(int sameRarityAmount, int totalAmount)
    {
        int others = Math.Max(0, totalAmount - sameRarityAmount);
        currentCost = Mathf.RoundToInt(BaseCost * (1f + (0.5f * sameRarityAmount) + (0.1f * others)));
    }

    //More chickens of this rarity hatch slower, a faster incubator (multi) hatches quicker
    public void CalculateHatchTime(int sameRarityAmount, float incubatorMulti)
    {
        if (incubatorMulti <= 0)
            incubatorMulti = 1f;

        CalculatedHatchTime = BaseHatchTime * (1f + (0.1f * sameRarityAmount)) / incubatorMulti;
    }

    //The incubator got faster while incubating, keep how far along the egg is
    public void UpdateCalculatedHatchTime(int sameRarityAmount, float incubatorMulti)
    {
        float oldHatchTime = CalculatedHatchTime;
        CalculateHatchTime(sameRarityAmount, incubatorMulti);

        if (IsActive && !Hatched && oldHatchTime > 0)
            HatchCountdown *= CalculatedHatchTime / oldHatchTime;
    }

    //Counts down while incubating, returns true on the tick it hatches
    public bool UpdateHatchCountdown(float deltaTime)
    {
        if (!IsActive || Hatched)
            return false;

        HatchCountdown -= deltaTime;
        if (HatchCountdown <= 0)
        {
            HatchCountdown = 0;
            Hatched = true;
            return true;
        }
        return false;
    }

    public void SaveHatchTime()
    {
        HatchEndTime = DateTime.Now.AddSeconds(HatchCountdown).ToBinary();
    }

    //After loading, the egg has kept incubating for the time the game was closed
    public void LoadHatchTime()
    {
        if (!IsActive || Hatched || HatchEndTime == 0)
            return;

        HatchCountdown = (float)Math.Max(0, (DateTime.FromBinary(HatchEndTime) - DateTime.Now).TotalSeconds);
        if (HatchCountdown <= 0)
            Hatched = true;
    }
}
