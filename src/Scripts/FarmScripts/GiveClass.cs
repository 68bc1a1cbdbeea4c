using UnityEngine;

[System.Serializable]
public class GiveClass
{
    public Building.GiveType Type;

    [Tooltip("How much this gives at the current level")]
    public int GiveAmount;

    [Tooltip("Used instead of GiveAmount when GiveAmount is 0 (Egg Quality)")]
    public float FloatGiveAmount;

    [Tooltip("Chickens housed (Space), eggs held (EggStorage), or what is left to drain (full = GiveAmount)")]
    public int UsedAmount;

    [Tooltip("How much GiveAmount grows every level")]
    public int LevelAmount;

    [Tooltip("The level this stops growing at, 0 = the building's Max Level")]
    public int MaxLevel;

    [Tooltip("The cost of refilling one unit")]
    public int RefillCost;

    public bool DoesDrain;

    [Tooltip("Seconds it takes to drain one unit")]
    public float DrainTime;

    [Tooltip("Seconds left until the next unit drains")]
    public float DrainTimeCountdown;

    //Time.time of the last countdown update, the timer isn't running until it's started or loaded
    float lastDrainUpdate;
    bool drainTimerRunning;

    public GiveClass() { }
    public GiveClass(GiveClass fromVals)
    {
        Type = fromVals.Type;
        GiveAmount = fromVals.GiveAmount;
        FloatGiveAmount = fromVals.FloatGiveAmount;
        UsedAmount = fromVals.UsedAmount;
        LevelAmount = fromVals.LevelAmount;
        MaxLevel = fromVals.MaxLevel;
        RefillCost = fromVals.RefillCost;
        DoesDrain = fromVals.DoesDrain;
        DrainTime = fromVals.DrainTime;
        DrainTimeCountdown = fromVals.DrainTimeCountdown;
    }

    //Restarts the countdown to the next unit drained (on build and on refill)
    public void CalculateNextDrainTime()
    {
        DrainTimeCountdown = DrainTime;
        lastDrainUpdate = Time.time;
        drainTimerRunning = true;
    }

    //Carries on from the countdown read from the save
    public void LoadDrainTime()
    {
        if (DrainTimeCountdown <= 0 || DrainTimeCountdown > DrainTime)
            DrainTimeCountdown = DrainTime;

        lastDrainUpdate = Time.time;
        drainTimerRunning = true;
    }

    //Called every game tick, counts down the time since the last tick and drains one unit every DrainTime
    public void UpdateDrainTimer()
    {
        if (!drainTimerRunning)
        {
            LoadDrainTime();
            return;
        }

        if (DrainTime <= 0)
            return;

        DrainTimeCountdown -= Time.time - lastDrainUpdate;
        lastDrainUpdate = Time.time;

        while (DrainTimeCountdown <= 0)
        {
            DrainTimeCountdown += DrainTime;

            if (UsedAmount > 0)
                UsedAmount--;
        }
    }
}
