using System;
using UnityEngine;

public class FarmBoundsHandler : MonoBehaviour
{
    public static FarmBoundsHandler instance;

    public GameController gameController;
    public MissionsHandler missionsHandler;

    [Tooltip("One entry per farm level, index = level. Cost is what reaching that level costs.")]
    public FarmLevel[] FarmLevels;

    public int CurrentFarmLevel;
    public int CurrentLevelCost;
    public Bounds CurrentFarmBounds;

    public delegate void OnFarmLevelDelegate(int FarmLevel);
    public event OnFarmLevelDelegate OnFarmLevel;

    public int MaxFarmLevel
    {
        get
        {
            return FarmLevels.Length - 1;
        }
    }

    void Awake()
    {
        instance = this;

        //Bounds are needed before a save is loaded
        UpdateFarmBounds(true);
        UpdateCurrentFarmLevelCost();
    }

    //New game, start at the smallest farm
    public void SetFarmLevelFirstLoad()
    {
        CurrentFarmLevel = 0;
        UpdateFarmBounds(true);
        UpdateCurrentFarmLevelCost();
    }

    //Sets the bounds of the current level, fromLoad skips the updates the game does itself after loading
    public void UpdateFarmBounds(bool fromLoad)
    {
        CurrentFarmLevel = Math.Clamp(CurrentFarmLevel, 0, MaxFarmLevel);

        CurrentFarmBounds = FarmLevels[CurrentFarmLevel].Bounds;
        FarmBounds.farmBoudns = CurrentFarmBounds;

        //Gate point, buildings unlocked by level (the A* grid follows FarmBounds by itself)
        if (!fromLoad)
            gameController.FarmBoundsUpdate();
    }

    //The cost of the next level, 0 once we are at the top
    public void UpdateCurrentFarmLevelCost()
    {
        if (CurrentFarmLevel < MaxFarmLevel)
        {
            CurrentLevelCost = FarmLevels[CurrentFarmLevel + 1].Cost;
        }
        else
        {
            CurrentLevelCost = 0;
        }
    }

    //Farm info "upgrade farm" button
    public void UpgradeFarmLevel()
    {
        AudioManager.instance.PlayUISound(0);

        if (CurrentFarmLevel >= MaxFarmLevel)
            return;

        if (gameController.CurrentCash < CurrentLevelCost)
        {
            AlertManager.instance.ActivateWarningAlert("Not Enough Cash", "You don't have enough Cash to upgrade your farm!");
            return;
        }

        gameController.RemoveCash(CurrentLevelCost);
        CurrentFarmLevel++;

        UpdateFarmBounds(false);
        UpdateCurrentFarmLevelCost();

        //The missions of this level open up
        missionsHandler.UnlockTier(CurrentFarmLevel);

        //Happiness depends on the farm level
        gameController.CalcAllResources();

        if (OnFarmLevel != null)
            OnFarmLevel(CurrentFarmLevel);
    }

    [Serializable]
    public class FarmLevel
    {
        public Bounds Bounds;
        public int Cost;
    }
}
