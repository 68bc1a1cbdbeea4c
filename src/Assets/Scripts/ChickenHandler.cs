/*
 * Keeps the farm's pool of chickens and the egg in each incubator slot, and takes a chicken from
 * bought egg through hatching, laying and leaving. After each buy, hatch, leave or load,
 * CountChickens rebuilds every total from scratch and reprices the three base eggs. Update ticks
 * every incubator slot and drives CheckLeaving, which warns a chicken, sends it away and cleans up
 * after it, one chicken at a time. HatchEgg queues pool slot indices, which
 * FinishedHatchingChicken announces once the hatch info is closed. LoadFromData rebuilds the pool,
 * eggs and names from a save and spawns each assigned chicken.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChickenHandler : MonoBehaviour
{
    public static ChickenHandler instance;

    public GameController gameController;
    public UIHandler uiHandler;

    [Tooltip("Spawned for every chicken on the farm")]
    public ChickenAI ChickenPrefab;

    [Tooltip("The pool of chickens, its length is the most chickens a farm can hold")]
    public Chicken[] Chickens;
    [Tooltip("One slot per building slot: an incubator's egg sits at the incubator's building ID")]
    public Egg[] IncubatingEggs;

    /// <summary>
    /// Names not yet given to a chicken. TakeName removes one at random, ChickenLeft puts a name
    /// back, and LoadFromData strips out the names of saved chickens.
    /// </summary>
    public List<string> AvaliableNames = new List<string>();

    #region eggs

    public Egg BaseEggNormal;
    public Egg BaseEggRare;
    public Egg BaseEggGolden;

    [Tooltip("The farm level that unlocks rare eggs, and golden eggs")]
    public int RareEggFarmLevel = 1;
    public int GoldenEggFarmLevel = 2;

    #endregion eggs

    #region amounts

    public int ChickenAmountNormal;
    public int ChickenAmountRare;
    public int ChickenAmountGolden;
    public int ChickenAmountTotal;
    public int ChickenAmountTotalWithEggs;

    /// <summary>
    /// Only CountChickens fills these, from the active incubator slots.
    /// </summary>
    public int currentIncubatingEggs;
    public int currentIncubatingNormalEggs;
    public int currentIncubatingRareEggs;
    public int currentIncubatingGoldenEggs;
    public int currentIncubatingFoodNeed;
    public int currentIncubatingWaterNeeded;

    #endregion amounts

    [Tooltip("Seconds between two eggs of a chicken at a happiness of 0")]
    public float BaseEggLaySpeed = 10f;
    public float CurrentEggLaySpeed;

    #region leaving

    [Tooltip("Chickens leave while the farm's happiness is not above this")]
    public int LeaveHappiness = -10;
    [Tooltip("Seconds between the warning and the chicken leaving")]
    public float LeaveWarningTime = 60f;
    [Tooltip("Seconds a leaving chicken gets to walk out of the gate")]
    public float LeaveTimeout = 120f;

    #endregion leaving

    /// <summary>
    /// OnHatch passes the chicken's slot index in Chickens.
    /// </summary>
    public delegate void OnHatchDelegate(int ChickenID);
    public event OnHatchDelegate OnHatch;
    public delegate void OnChickenLeaveDelegate(string ChickenName);
    public event OnChickenLeaveDelegate OnChickenAboutToLeave;
    public event OnChickenLeaveDelegate OnChickenLeft;

    /// <summary>
    /// Time.time at which the next LayEggs round may run.
    /// </summary>
    float nextLayTime;

    //Hatched, waiting for the player to close the hatch info
    List<int> hatchedChickens = new List<int>();

    /// <summary>
    /// The chicken that was warned about leaving, and the TimeOfDay seconds when the warning went
    /// out. Cleared once the chicken is sent away or happiness recovers.
    /// </summary>
    Chicken aboutToLeave;
    float aboutToLeaveTime;
    /// <summary>
    /// The one chicken walking out and when it started. While leavingAI is set, no other chicken is
    /// sent away.
    /// </summary>
    Chicken leavingChicken;
    ChickenAI leavingAI;
    float leavingStart;

    #region init

    void Awake()
    {
        instance = this;

        CurrentEggLaySpeed = BaseEggLaySpeed;
        // The first lay round comes one base interval after start, whatever the happiness.
        nextLayTime = Time.time + BaseEggLaySpeed;

        // Counts and egg prices are ready from Awake on, built from the serialized pool and
        // incubator arrays.
        CountChickens();
    }

    #endregion init

    void Update()
    {
        //Incubate
        for (int i = 0; i < IncubatingEggs.Length; i++)
        {
            // Every slot gets the frame's time, whether its egg is active or not.
            IncubatingEggs[i].UpdateHatchCountdown(Time.deltaTime);
        }

        CheckLeaving();
    }

    #region counting

    //Counts the chickens and the eggs in the incubators
    void CountChickens()
    {
        // Every count restarts at zero, so calling this again never counts anything twice.
        ChickenAmountNormal = 0;
        ChickenAmountRare = 0;
        ChickenAmountGolden = 0;

        for (int i = 0; i < Chickens.Length; i++)
        {
            if (Chickens[i].isAssigned)
                CountRarity(Chickens[i].Rarity, ref ChickenAmountNormal, ref ChickenAmountRare, ref ChickenAmountGolden);
        }

        ChickenAmountTotal = ChickenAmountNormal + ChickenAmountRare + ChickenAmountGolden;

        currentIncubatingEggs = 0;
        currentIncubatingNormalEggs = 0;
        currentIncubatingRareEggs = 0;
        currentIncubatingGoldenEggs = 0;
        currentIncubatingFoodNeed = 0;
        currentIncubatingWaterNeeded = 0;

        for (int i = 0; i < IncubatingEggs.Length; i++)
        {
            if (!IncubatingEggs[i].IsActive)
                continue;

            currentIncubatingEggs++;
            currentIncubatingFoodNeed += IncubatingEggs[i].FoodNeeded;
            currentIncubatingWaterNeeded += IncubatingEggs[i].WaterNeeded;
            CountRarity(IncubatingEggs[i].EggRarity, ref currentIncubatingNormalEggs, ref currentIncubatingRareEggs, ref currentIncubatingGoldenEggs);
        }

        ChickenAmountTotalWithEggs = ChickenAmountTotal + currentIncubatingEggs;

        //What the egg shop shows for the next egg of each rarity
        BaseEggNormal.CalculateCurrentCost(ChickenAmountNormal + currentIncubatingNormalEggs, ChickenAmountTotalWithEggs);
        // For example, with 3 rare chickens and 1 rare egg among 10 chickens and eggs, the rare
        // egg is priced with CalculateCurrentCost(4, 10).
        BaseEggRare.CalculateCurrentCost(ChickenAmountRare + currentIncubatingRareEggs, ChickenAmountTotalWithEggs);
        BaseEggGolden.CalculateCurrentCost(ChickenAmountGolden + currentIncubatingGoldenEggs, ChickenAmountTotalWithEggs);
    }

    /// <summary>
    /// Any rarity other than Rare or Golden counts as normal; ChickenAmountOf uses the same split.
    /// </summary>
    static void CountRarity(Chicken.ChickenRarity rarity, ref int normal, ref int rare, ref int golden)
    {
        switch (rarity)
        {
            case Chicken.ChickenRarity.Rare:
                rare++;
                break;
            case Chicken.ChickenRarity.Golden:
                golden++;
                break;
            default:
                normal++;
                break;
        }
    }

    int ChickenAmountOf(Chicken.ChickenRarity rarity)
    {
        switch (rarity)
        {
            case Chicken.ChickenRarity.Rare:
                return ChickenAmountRare;
            case Chicken.ChickenRarity.Golden:
                return ChickenAmountGolden;
            default:
                return ChickenAmountNormal;
        }
    }

    //A free slot of the pool, eggs in incubators take one each when they hatch
    int FreeChickenSlot()
    {
        // Returns the lowest unassigned index, or -1 when every slot is taken.
        for (int i = 0; i < Chickens.Length; i++)
        {
            if (!Chickens[i].isAssigned)
                return i;
        }

        return -1;
    }

    #endregion counting

    #region buying eggs

    public void BuyNormalEgg()
    {
        BuyEgg(BaseEggNormal);
    }

    public void BuyRareEgg()
    {
        // A locked egg only shows a warning; nothing is bought or charged.
        if (gameController.farmBoundsHandler.CurrentFarmLevel < RareEggFarmLevel)
        {
            AlertManager.instance.ActivateWarningAlert("Rare Eggs Locked", "Upgrade your farm to level " + RareEggFarmLevel + " to buy rare eggs!");
            return;
        }

        BuyEgg(BaseEggRare);
    }

    public void BuyGoldenEgg()
    {
        if (gameController.farmBoundsHandler.CurrentFarmLevel < GoldenEggFarmLevel)
        {
            AlertManager.instance.ActivateWarningAlert("Golden Eggs Locked", "Upgrade your farm to level " + GoldenEggFarmLevel + " to buy golden eggs!");
            return;
        }

        BuyEgg(BaseEggGolden);
    }

    //Puts a copy of the base egg into the selected incubator, if the farm can take another chicken
    void BuyEgg(Egg baseEgg)
    {
        BuildingInScene incubator = gameController.InfoRing.SelectedBuildingInScene;

        // Checks run in this order, and the first one that fails shows its warning and stops, so
        // nothing is charged unless every check passes.
        if (incubator == null || !incubator.thisBuilding.DoesGive(Building.GiveType.Incubation))
        {
            AlertManager.instance.ActivateWarningAlert("No Incubator", "Select an incubator to put the egg in!");
            return;
        }

        Building building = incubator.thisBuilding;

        // IncEggID is -1 for an empty incubator; otherwise it holds the building's own ID, the
        // slot its egg sits in.
        if (building.IncEggID != -1)
        {
            AlertManager.instance.ActivateWarningAlert("Incubator Full", "This incubator already has an egg in it!");
            return;
        }

        //The same needs the egg panel colours (CountChickens keeps the price up to date)
        if (gameController.CurrentCash < baseEgg.currentCost)
        {
            AlertManager.instance.ActivateWarningAlert("Not Enough Cash", "You don't have enough Cash to buy this egg!");
            return;
        }

        if (gameController.AvaliableSpace < 1)
        {
            AlertManager.instance.ActivateWarningAlert("Not Enough Space", "Your coops are full! Build or upgrade a coop to make room for another chicken.");
            return;
        }

        if (gameController.CurrentFoodAvaliable < baseEgg.FoodNeeded)
        {
            AlertManager.instance.ActivateWarningAlert("Not Enough Food", "You need more food for another chicken! Build or upgrade a food building.");
            return;
        }

        if (gameController.CurrentWaterAvaliable < baseEgg.WaterNeeded)
        {
            AlertManager.instance.ActivateWarningAlert("Not Enough Water", "You need more water for another chicken! Build or upgrade a water building.");
            return;
        }

        // A HappinessNeeded of 0 skips this check.
        if (baseEgg.HappinessNeeded != 0 && gameController.CurrentOverallHappiness < baseEgg.HappinessNeeded)
        {
            AlertManager.instance.ActivateWarningAlert("Not Happy Enough", "Your farm needs a happiness of " + baseEgg.HappinessNeeded + " for this egg!");
            return;
        }

        // Caps chickens plus incubating eggs at the pool's length. With a pool of 20, 18 chickens
        // and 2 eggs turn away a new egg.
        if (ChickenAmountTotalWithEggs >= Chickens.Length)
        {
            AlertManager.instance.ActivateWarningAlert("Farm Full", "Your farm can't hold any more chickens!");
            return;
        }

        Egg egg = new Egg(baseEgg);
        // Hatch time depends on how many chickens of this rarity are on the farm and on the
        // incubator's multiplier.
        egg.CalculateHatchTime(ChickenAmountOf(egg.EggRarity), building.Multiplier.Multi);
        egg.HatchCountdown = egg.CalculatedHatchTime;
        egg.IsActive = true;
        egg.Hatched = false;

        // The egg sits in the slot numbered by the building's ID, the same index later read
        // through IncEggID.
        IncubatingEggs[building.ID] = egg;
        building.IncEggID = building.ID;

        incubator.ShowEgg(egg.EggRarity);
        // The charge is the cost held by the new copy, taken before CountChickens reprices the
        // base egg.
        gameController.RemoveCash(egg.currentCost);

        // Recounting after the egg is stored means the totals and the new prices include it.
        CountChickens();
        gameController.CalcAllResources();

        //The next egg costs more (CountChickens worked it out)
        uiHandler.UpdateEggCost();

        if (uiHandler.EggShopOpen && uiHandler.selectedEgg != null)
        {
            uiHandler.UpdateEggShopValues(uiHandler.selectedEgg);
        }
    }

    #endregion buying eggs

    #region hatching

    //The incubator's egg has hatched and was tapped: the chicken joins the farm
    public ChickenAI HatchEgg(BuildingInScene incubator)
    {
        Building building = incubator.thisBuilding;
        // Read now, before the slot is reset below.
        Egg egg = IncubatingEggs[building.IncEggID];

        int slot = FreeChickenSlot();
        Building coop = gameController.GrabEmptyCoop();

        // Without a free pool slot or an empty coop, the egg stays in the incubator, nothing
        // changes and null is returned.
        if (slot == -1 || coop == null)
        {
            AlertManager.instance.ActivateWarningAlert("No Room", "There is no room in your coops for this chicken yet!");
            return null;
        }

        Chicken chicken = Chickens[slot];
        ChickenFromEgg(chicken, egg);

        chicken.Name = TakeName();
        chicken.isAssigned = true;
        chicken.isInCoop = false;
        chicken.AssignedCoopID = coop.ID;
        // The coop's used space counts this chicken from the moment it hatches, whether or not it
        // is inside.
        coop.UpdateUsedAmount(1, Building.GiveType.Space);

        //The incubator is free again
        IncubatingEggs[building.IncEggID] = new Egg();
        // With a fresh Egg in the slot and IncEggID back at -1, BuyEgg accepts a new egg for this
        // incubator.
        building.IncEggID = -1;

        GameObject spawned = AIManager.SpawnAI(chicken, ChickenPrefab, incubator);

        // Only the slot index is queued here; OnHatch for it fires in FinishedHatchingChicken.
        hatchedChickens.Add(slot);

        CountChickens();
        gameController.CalcAllResources();

        return spawned.GetComponent<ChickenAI>();
    }

    //The player closed the hatch info: let everyone know the chicken is here
    public void FinishedHatchingChicken()
    {
        // Because the list is copied and cleared first, a hatch queued by an event handler waits
        // for the next call instead of joining this loop.
        List<int> hatched = new List<int>(hatchedChickens);
        hatchedChickens.Clear();

        for (int i = 0; i < hatched.Count; i++)
        {
            if (OnHatch != null)
                OnHatch(hatched[i]);
        }

        uiHandler.UpdateEggCost();
    }

    //Normal and golden chickens are as their egg says, rare ones roll within the egg panel's ranges
    void ChickenFromEgg(Chicken chicken, Egg egg)
    {
        chicken.Rarity = egg.EggRarity;

        if (egg.EggRarity == Chicken.ChickenRarity.Rare)
        {
            // Random.Range on ints leaves out the top value, so a rare egg with FoodNeeded 3 gives
            // 1 to 3, and a FoodNeeded of 0 still gives 1.
            chicken.FoodNeeded = Random.Range(1, System.Math.Max(1, egg.FoodNeeded) + 1);
            chicken.WaterNeeded = Random.Range(1, System.Math.Max(1, egg.WaterNeeded) + 1);
            // Rounded to two decimals, so 0.4737 becomes 0.47.
            chicken.EggQuality = Mathf.RoundToInt(Random.Range(0.4f, 0.6f) * 100f) / 100f;
            // One of -1, 0 or 1.
            chicken.HappinessAffector = Random.Range(-1, 2);
        }
        else
        {
            chicken.FoodNeeded = egg.FoodNeeded;
            chicken.WaterNeeded = egg.WaterNeeded;
            chicken.EggQuality = egg.EggQuality;
            chicken.HappinessAffector = egg.HappinessAffector;
        }

        //A favourite activity, any but none
        chicken.myBio = new ChickenBio();
        System.Array activities = System.Enum.GetValues(typeof(AIInteractionEnum));
        // Picking starts at index 1, so the first enum value is never chosen.
        chicken.myBio.favType = (AIInteractionEnum)activities.GetValue(Random.Range(1, activities.Length));

        chicken.SavePosition = new Vector3Class();
    }

    string TakeName()
    {
        // The name stays out of the list until ChickenLeft returns it.
        int pick = Random.Range(0, AvaliableNames.Count);
        string chickenName = AvaliableNames[pick];
        AvaliableNames.RemoveAt(pick);

        return chickenName;
    }

    #endregion hatching

    #region laying

    //Happier chickens lay faster (GameController's happiness multiplier, 0.1 to 10)
    public void CalculateEggLaySpeed()
    {
        // A multiplier of 0 or less is treated as 1.
        float multi = gameController.HappinessIncomeMulti > 0 ? gameController.HappinessIncomeMulti : 1f;

        // The base interval is divided by the multiplier and rounded to two decimals: base 10
        // gives 3.33 seconds with a multiplier of 3, and 20 with 0.5.
        CurrentEggLaySpeed = Mathf.RoundToInt(BaseEggLaySpeed / multi * 100f) / 100f;
    }

    //Every lay time, each coop gets an egg from each chicken living in it, up to what it can store
    public void LayEggs()
    {
        if (Time.time < nextLayTime)
            return;

        // The next round is timed from now with the current speed, so a changed speed takes effect
        // from the round after.
        nextLayTime = Time.time + CurrentEggLaySpeed;

        List<Building> coops = gameController.GrabAllEggStorage();

        for (int i = 0; i < coops.Count; i++)
        {
            // One egg per chicken counted in the coop's Space use, so a coop holding 3 chickens
            // adds 3 to its egg storage each round.
            int layed = coops[i].UsedAmountOf(Building.GiveType.Space);

            if (layed > 0)
            {
                coops[i].UpdateUsedAmount(layed, Building.GiveType.EggStorage);
            }
        }
    }

    #endregion laying

    #region leaving

    //While the farm is too unhappy a chicken gets ready to leave, and leaves if it stays that way
    void CheckLeaving()
    {
        // While a chicken is leaving, nothing else in this check runs.
        if (leavingAI != null)
        {
            //ChickenAI.LeftFarm takes it off the farm once it is through the gate
            if (!AIManager.allAIInScene.Contains(leavingAI) || TimeOfDay.TotalTimeInSeconds - leavingStart > LeaveTimeout)
            {
                // Clean-up runs once the AI is gone from the scene list or after LeaveTimeout
                // seconds, whichever comes first.
                ChickenLeft();
            }
            return;
        }

        // No chicken is warned or sent away during the tutorial.
        if (TutorialHandler.instance.InTutorial)
            return;

        // Happiness above LeaveHappiness drops any pending warning, so the next fall starts a new
        // pick and a full warning period.
        if (gameController.CurrentOverallHappiness > LeaveHappiness)
        {
            aboutToLeave = null;
            return;
        }

        // A warned chicken that has since been unassigned is replaced with a new random pick, and
        // a new warning goes out.
        if (aboutToLeave == null || !aboutToLeave.isAssigned)
        {
            ChickenAI ai = RandomChickenOnFarm();

            if (ai == null)
                return;

            aboutToLeave = ai.ThisChicken;
            aboutToLeaveTime = TimeOfDay.TotalTimeInSeconds;

            if (OnChickenAboutToLeave != null)
                OnChickenAboutToLeave(aboutToLeave.Name);
        }
        else if (TimeOfDay.TotalTimeInSeconds - aboutToLeaveTime > LeaveWarningTime)
        {
            //Waits for it to come out of its coop
            if (SendChickenAway(aboutToLeave))
            {
                // SendChickenAway fails while the chicken isn't active on the farm, so this is
                // tried again every frame until it succeeds.
                aboutToLeave = null;
            }
        }
    }

    ChickenAI RandomChickenOnFarm()
    {
        List<ChickenAI> candidates = new List<ChickenAI>();

        for (int i = 0; i < AIManager.activeOnFarm.Count; i++)
        {
            ChickenAI ai = AIManager.activeOnFarm[i];

            // Chickens still in the Spawn state are never picked.
            if (ai.currentState != "Spawn")
                candidates.Add(ai);
        }

        if (candidates.Count <= 0)
            return null;

        return candidates[Random.Range(0, candidates.Count)];
    }

    public ChickenAI GetChickenAI(Chicken chicken)
    {
        for (int i = 0; i < AIManager.allAIInScene.Count; i++)
        {
            // Matched by reference to the Chicken object in the pool.
            if (AIManager.allAIInScene[i].ThisChicken == chicken)
                return AIManager.allAIInScene[i];
        }

        return null;
    }

    //The chicken walks out of the farm's gate (one at a time, and only one that is out of its coop)
    public bool SendChickenAway(Chicken chicken)
    {
        if (leavingAI != null)
            return false;

        ChickenAI ai = GetChickenAI(chicken);

        // Only a chicken listed in activeOnFarm can be sent away.
        if (ai == null || !AIManager.activeOnFarm.Contains(ai))
            return false;

        leavingAI = ai;
        leavingChicken = chicken;
        leavingStart = TimeOfDay.TotalTimeInSeconds;

        ai.canChangeState = true;
        ai.BeginLeaveFarm();

        return true;
    }

    //Through the gate: its slot, coop space and name are free again
    void ChickenLeft()
    {
        // The name is read before the slot is cleared, so it can go back to the name list and out
        // with OnChickenLeft.
        string chickenName = leavingChicken.Name;

        if (AIManager.allAIInScene.Contains(leavingAI))
        {
            // Skipped when the chicken has already left the AI lists through the gate.
            AIManager.RemoveChickenFromFarm(leavingAI);
        }

        Destroy(leavingAI.gameObject);

        // Frees the coop space HatchEgg claimed, using the coop ID the chicken still holds.
        gameController.Buildings[leavingChicken.AssignedCoopID].UpdateUsedAmount(-1, Building.GiveType.Space);

        leavingChicken.isAssigned = false;
        leavingChicken.isInCoop = false;
        leavingChicken.AssignedCoopID = -1;
        AvaliableNames.Add(chickenName);

        leavingAI = null;
        leavingChicken = null;

        CountChickens();
        gameController.CalcAllResources();

        if (OnChickenLeft != null)
            OnChickenLeft(chickenName);
    }

    #endregion leaving

    #region loading

    //Rebuilds the chickens, the eggs and the names from a save, and puts the eggs back in their incubators
    public void LoadFromData(UserData data)
    {
        // The saved list is copied, and the names of saved chickens are removed from it below.
        AvaliableNames = new List<string>(data.iUser.avaliableNamesArray);

        //Eggs, each in the slot of its incubator
        for (int i = 0; i < IncubatingEggs.Length; i++)
        {
            // The saved egg array is read at every incubator index, so it must be at least as long
            // as IncubatingEggs.
            Egg egg = data.iUser.incubatingEggs[i];

            //It kept incubating while the game was closed
            egg.LoadHatchTime();
            IncubatingEggs[i] = egg;

            if (egg.IsActive)
            {
                // Restores the link BuyEgg sets: the building at the same index points at its own
                // slot.
                gameController.Buildings[i].IncEggID = i;
            }
        }

        //Chickens
        for (int i = 0; i < Chickens.Length; i++)
        {
            // Every slot is reset first, so any slot the save doesn't fill ends up unassigned.
            Chickens[i] = new Chicken();
        }

        for (int j = 0; j < data.iUser.chickenData.Length; j++)
        {
            ChickenSave save = data.iUser.chickenData[j];

            if (!save.IsAssigned)
                continue;

            // save.ID picks the pool slot, so a chicken comes back at the index it had.
            Chicken chicken = Chickens[save.ID];
            chicken.Name = save.Name;
            chicken.Rarity = save.Rarity;
            chicken.isAssigned = true;
            chicken.isInCoop = save.IsInCoop;
            chicken.AssignedCoopID = save.CoopID;
            chicken.HappinessAffector = save.HappinessAffector;
            chicken.FoodNeeded = save.FoodNeeded;
            chicken.WaterNeeded = save.WaterNeeded;
            chicken.EggQuality = save.EggQuality;
            chicken.myBio = new ChickenBio();
            chicken.myBio.favType = save.FavType;
            chicken.SavePosition = save.Position;

            AvaliableNames.Remove(chicken.Name);
        }

        for (int i = 0; i < Chickens.Length; i++)
        {
            if (Chickens[i].isAssigned)
                SpawnLoadedChicken(Chickens[i]);
        }

        // Pending hatch announcements and any leave warning are dropped on load.
        hatchedChickens.Clear();
        aboutToLeave = null;

        CountChickens();
    }

    //Puts a loaded chicken back where it was, it walks off (or goes back into its coop) when it starts
    void SpawnLoadedChicken(Chicken chicken)
    {
        // Spawned at the chicken's saved position.
        GameObject obj = Instantiate(ChickenPrefab.gameObject, chicken.SavePosition.Value(), Quaternion.identity);

        ChickenAI ai = obj.GetComponent<ChickenAI>();
        // A loaded chicken starts in Wander rather than Spawn.
        ai.startState = Wander.instance;
        ai.ThisChicken = chicken;
        AIManager.AddChickenToFarm(ai);
    }

    #endregion loading
}
