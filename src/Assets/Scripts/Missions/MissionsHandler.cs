using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using Sirenix.OdinInspector;

public class MissionsHandler : MonoBehaviour
{
    /// <summary>
    /// Seconds between progress polls: MissionsTick stores Time.time plus this value, and Update
    /// polls again once Time.time passes that point.
    /// </summary>
    public float MissionUpdateTickRate = 2;

    /// <summary>
    /// Mission data, where the list index must equal the mission's ID. Code reads
    /// AllMissions[mission.ID], and CreateAndAssignAllUI gives row i the mission ID i.
    /// </summary>
    public List<Mission> AllMissions;

    /// <summary>
    /// Indexed by tier number, because Mission.Tier is used directly as the index. Tier is a struct
    /// stored in an array, so Tiers[i].Field = x edits the element in place, while copying an
    /// element into a local would only change the copy.
    /// </summary>
    public Tier[] Tiers;

    /// <summary>
    /// Tier whose missions are currently parented into the visible lists. AddToInProgressUI and
    /// AddToCompletedUI ignore missions from any other tier.
    /// </summary>
    public int SelectedTier;

    //UI
    [Serializable]
    public struct Tier
    {
        public int TierNumber;

        public bool Unlocked;

        /// <summary>
        /// IDs of this tier's unlocked, not yet completed missions. CheckAllInProgressMissions
        /// polls exactly these IDs.
        /// </summary>
        public List<int> InProgressMissionIDs;

        /// <summary>
        /// IDs of this tier's completed missions, used to fill the completed list when this tier is
        /// selected.
        /// </summary>
        public List<int> CompletedMissionIDs;

        public TextMeshProUGUI TierButton;

        /// <summary>
        /// Indicator that OpenMissionsHolder shows while ReadyAmount is above zero, and that
        /// CompleteMission hides once the count drops to zero.
        /// </summary>
        public GameObject ReadyUI;

        /// <summary>
        /// Number of this tier's missions waiting for turn-in. MissionReadyForTurnIn and LoadData
        /// raise it, and CompleteMission lowers it.
        /// </summary>
        public int ReadyAmount;
    };
    [FoldoutGroup("UI")]
    public MissionUI MissionUIPrefab;

    [FoldoutGroup("UI")]
    public List<MissionUI> AllMissionUIs;

    /// <summary>
    /// Selected tier's in-progress rows that are currently parented under
    /// InProgressMissionVerticalGroup. SetUIListsToTier rebuilds this list on every tier switch.
    /// </summary>
    [FoldoutGroup("UI")]
    public List<MissionUI> InProgressMissionUIs;

    /// <summary>
    /// Selected tier's completed rows, rebuilt alongside the in-progress list.
    /// </summary>
    [FoldoutGroup("UI")]
    public List<MissionUI> CompletedMissionUIs;

    [FoldoutGroup("UI")]
    public TextMeshProUGUI OverallProgressText;

    [FoldoutGroup("UI")]
    public Image OverallProgressImage;

    /// <summary>
    /// Parent for rows of tiers that aren't shown. Rows are created here and parked here when the
    /// lists are rebuilt.
    /// </summary>
    [FoldoutGroup("UI")]
    public Transform OffScreenInactiveHolder;

    /// <summary>
    /// Content container whose height ResizeMissionHolder grows once it holds more than five rows.
    /// </summary>
    [FoldoutGroup("UI")]
    public RectTransform InProgressMissionVerticalGroup;

    [FoldoutGroup("UI")]
    public GameObject  InProgressViewport;

    [FoldoutGroup("UI")]
    public RectTransform CompletedMissionVerticalGroup;

    [FoldoutGroup("UI")]
    public GameObject CompletedViewport;

    [FoldoutGroup("UI")]
    public GameObject LockedTierImage;

    [FoldoutGroup("UI")]
    public TextMeshProUGUI LockedTierReqText;

    [FoldoutGroup("UI")]
    public GameObject CompletedTierImage;

    [FoldoutGroup("UI")]
    public GameObject MissionReadyUI;

    [FoldoutGroup("UI")]
    public TextMeshProUGUI InProgressSwitchImage;

    [FoldoutGroup("UI")]
    public TextMeshProUGUI CompletedSwitchImage;

    [FoldoutGroup("UI")]
    public Color SwitchImageActive;

    [FoldoutGroup("UI")]
    public Color SwitchImageInActive;

    [FoldoutGroup("UI")]
    public Color NormalUIColor;

    [FoldoutGroup("UI")]
    public Color OffUIColor;

    Color SelectedColor;

    //Reward UI

    [FoldoutGroup("UI")]
    public GameObject RewardUIHolder;

    [FoldoutGroup("UI")]
    public TextMeshProUGUI RewardMissionTitle;

    [FoldoutGroup("UI")]
    public TextMeshProUGUI RewardRewardText;

    [FoldoutGroup("UI")]
    public Animator CompleteStampAnimator;

    [FoldoutGroup("UI")]
    public Animator RewardTextAnimator;

    //SaveData

    [FoldoutGroup("SaveData")]
    public MissionSave[] MissionSaves;

    //Ref
    public GameController gameController;

    public ChickenHandler chickenHandler;

    public FarmBoundsHandler farmBoundsHandler;

    public UIHandler uiHandler;

    /// <summary>
    /// Time.time value after which Update runs the next MissionsTick.
    /// </summary>
    float CurrentMissionTickTime;

    //Overall Progress
    public int CompletedMissionAmount;

    /// <summary>
    /// Float copy of CompletedMissionAmount so the fill ratio divides as floats. With 3 of 12 done,
    /// it gives 0.25 instead of the 0 that integer division would give.
    /// </summary>
    float CompletedMissionFloat;

    /// <summary>
    /// Float copy of AllMissions.Count, the divisor for the overall fill amount.
    /// </summary>
    float AllMissionFloat;

    /// <summary>
    /// Missions ready for turn-in across all tiers, the sum of the tiers' ReadyAmount values.
    /// </summary>
    public int ReadyMissionAmount;

    /// <summary>
    /// True while any mission awaits turn-in. Update uses it to toggle MissionReadyUI.
    /// </summary>
    public bool AMissionIsReady { get { return ReadyMissionAmount > 0; } set { } }

    //Other
    int MissionListOpen;

    //Hash
    int CompleteStampAnimHash;

    //Temp
    Mission TempSelectedMission;

    /// <summary>
    /// Scratch total of space, food and water for missions that count all resources.
    /// </summary>
    int TempAllResources;

    //Missions
    int TempInProgressStepper;

    int TempCompletedStepper;
    /// <summary>
    /// Scratch count of satisfied building entries for multi-building missions.
    /// </summary>
    int TempCurrentProgress;


    // Start is called before the first frame update
    void Start()
    {
        // The hash is computed once and reused as the trigger for both reward animators in
        // GiveRewards.
        CompleteStampAnimHash = Animator.StringToHash("Stamp");

        // An immediate tick fills in progress on the first frame and schedules the next poll.
        MissionsTick();

        AllMissionFloat = AllMissions.Count;
    }

    // Update is called once per frame
    void Update()
    {
        
        // Timer-based polling, so the mission checks run every MissionUpdateTickRate seconds
        // rather than every frame.
        if (Time.time > CurrentMissionTickTime)
        {
            MissionsTick();
        }

        // SetActive is called only when the desired state differs from the current one.
        if (AMissionIsReady)
        {
            if (!MissionReadyUI.activeSelf)
            {
                MissionReadyUI.SetActive(true);
            }
        }
        else
        {
            if (MissionReadyUI.activeSelf)
            {
                MissionReadyUI.SetActive(false);
            }
        }

    }

    public void MissionsTick()
    {
        // The next tick is scheduled first, so calling MissionsTick directly, as CompleteMission
        // does, also restarts the timer.
        CurrentMissionTickTime = Time.time + MissionUpdateTickRate;

        CheckAllInProgressMissions();
        UpdateInProgressUI();

    }

    /// <summary>
    /// Walks the in-progress IDs of each unlocked tier. For each one it copies the game counter
    /// matching the requirement type into CurrentProgress, then hands the mission to
    /// MissionReadyForTurnIn once its percentage reaches 1. Missions already marked Ready aren't
    /// polled again, so each mission is flagged ready only once until it is completed.
    /// </summary>
    public void CheckAllInProgressMissions()
    {
        for(int i = 0; i < Tiers.Length; i++)
        {

            if (Tiers[i].Unlocked)
            {

                for(int c = 0; c < Tiers[i].InProgressMissionIDs.Count; c++)
                {

                    int ID = Tiers[i].InProgressMissionIDs[c];

                    // Ready missions keep their last progress value, and only their UI is
                    // refreshed.
                    if (AllMissions[ID].Ready){

                       
                            UpdateInProgressUI();

                    }
                    else
                    {
                        TempSelectedMission = AllMissions[ID];

                        switch (TempSelectedMission.Requirements.Type)
                        {
                            case MissionRequirements.MissionType.ChickenAmount:

                                // With AllChickenRarities set, the chicken total counts. Otherwise
                                // only the chosen rarity's count does, and a rarity outside the
                                // three cases below leaves CurrentProgress unchanged.
                                if (TempSelectedMission.Requirements.AllChickenRarities)
                                {
                                    TempSelectedMission.Requirements.CurrentProgress = chickenHandler.ChickenAmountTotal;
                                }
                                else
                                {
                                    switch (TempSelectedMission.Requirements.ChickenRarity)
                                    {
                                        case Chicken.ChickenRarity.Normal:


                                            TempSelectedMission.Requirements.CurrentProgress = chickenHandler.ChickenAmountNormal;

                                            break;

                                        case Chicken.ChickenRarity.Rare:

                                            TempSelectedMission.Requirements.CurrentProgress = chickenHandler.ChickenAmountRare;

                                            break;

                                        case Chicken.ChickenRarity.Golden:

                                            TempSelectedMission.Requirements.CurrentProgress = chickenHandler.ChickenAmountGolden;

                                            break;
                                    }
                                }

                                break;

                            case MissionRequirements.MissionType.FarmLevel:

                                TempSelectedMission.Requirements.CurrentProgress = farmBoundsHandler.CurrentFarmLevel;

                                break;

                            case MissionRequirements.MissionType.BuildingAmount:
                          
                                // With several buildings, progress is the number of building
                                // entries that are satisfied, not a building total. For example,
                                // entries needing 2, 1 and 5 with 2, 0 and 7 owned give progress
                                // 2.
                                if (TempSelectedMission.Requirements.MultipleBuildings)
                                {
                                    TempCurrentProgress = 0;

                                    for (int b = 0; b < TempSelectedMission.Requirements.BuildingIDs.Length; b++)
                                    {
                                        // Taken by ref so that CurrentAmount and Completed are
                                        // written into the array element itself.
                                        ref MissionRequirements.BuildingIDMutlis BuildingsRequired = ref TempSelectedMission.Requirements.BuildingIDs[b];

                                        BuildingsRequired.CurrentAmount = gameController.BaseBuildings[BuildingsRequired.BuildingID].Amount;

                                        if(BuildingsRequired.CurrentAmount >= BuildingsRequired.NeededAmount)
                                        {
                                            BuildingsRequired.Completed = true;
                                        }
                                        else
                                        {
                                            BuildingsRequired.Completed = false;
                                        }

                                        if (BuildingsRequired.Completed)
                                        {
                                            TempCurrentProgress += 1;
                                        }
                                    }

                                    TempSelectedMission.Requirements.CurrentProgress = TempCurrentProgress;
                                }
                                else
                                {

                                    // With a single building, progress is how many of that
                                    // BuildingID the player owns.
                                    TempSelectedMission.Requirements.CurrentProgress = gameController.BaseBuildings[TempSelectedMission.Requirements.BuildingID].Amount;
                                }

                                break;

                            case MissionRequirements.MissionType.EggsSold:

                                TempSelectedMission.Requirements.CurrentProgress = gameController.TotalEggsSold;

                                break;

                            case MissionRequirements.MissionType.HappinessAmount:

                                TempSelectedMission.Requirements.CurrentProgress = gameController.CurrentOverallHappiness;

                                break;

                            case MissionRequirements.MissionType.ResourceAmount:
                           
                                if (TempSelectedMission.Requirements.AllResources)
                                {
                                    // All-resources missions sum available space, food and water.
                                    TempAllResources = gameController.AvaliableSpace + gameController.CurrentFoodAvaliable + gameController.CurrentWaterAvaliable;

                                    TempSelectedMission.Requirements.CurrentProgress = TempAllResources;
                                }
                                else
                                {
                                    switch (TempSelectedMission.Requirements.ResourceType)
                                    {
                                        case Building.GiveType.Space:

                                            TempSelectedMission.Requirements.CurrentProgress = gameController.AvaliableSpace;

                                            break;

                                        case Building.GiveType.Food:

                                            TempSelectedMission.Requirements.CurrentProgress = gameController.CurrentFoodAvaliable;

                                            break;
                                        case Building.GiveType.Water:

                                            TempSelectedMission.Requirements.CurrentProgress = gameController.CurrentWaterAvaliable ;

                                            break;
                                    }
                                }

                                break;
                            case MissionRequirements.MissionType.MaxUpgradeAmount:

                                TempSelectedMission.Requirements.CurrentProgress = gameController.TotalMaxUpgrades;
                      
                                break;
                        }

                        // At 1 or above, the requirement is met and the mission becomes ready for
                        // turn-in.
                        if (TempSelectedMission.Requirements.CurrentProgressPercentage() >= 1)
                        {
                            MissionReadyForTurnIn(TempSelectedMission.ID);
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Refreshes the text and bar of each row in InProgressMissionUIs, which hold only the selected
    /// tier's rows. Amounts of 1000 or more get a space after the slash: 3 of 5 shows "3/5", and
    /// 250 of 1000 shows "250/ 1000".
    /// </summary>
    public void UpdateInProgressUI()
    {
        for(int i = 0; i <InProgressMissionUIs.Count; i++)
        {
           
            TempSelectedMission = AllMissions[InProgressMissionUIs[i].AssignedMissionID];
            
            // Ready rows show the needed amount on both sides. Their bar isn't updated because
            // MissionReadyForTurnIn hid the bar holder.
            if (AllMissions[InProgressMissionUIs[i].AssignedMissionID].Ready)
            {

                if(TempSelectedMission.Requirements.NeededAmount < 1000)
                {
                    InProgressMissionUIs[i].progressUI.text = string.Format("{0}/{0}", TempSelectedMission.Requirements.NeededAmount);
                }
                else
                {
                    InProgressMissionUIs[i].progressUI.text = string.Format("{0}/ {0}", TempSelectedMission.Requirements.NeededAmount);
                }

            }
            else
            {
                if (TempSelectedMission.Requirements.NeededAmount < 1000)
                {
                    InProgressMissionUIs[i].progressUI.text = string.Format("{0}/{1}", TempSelectedMission.Requirements.CurrentProgress, TempSelectedMission.Requirements.NeededAmount);
                }
                else
                {
                    InProgressMissionUIs[i].progressUI.text = string.Format("{0}/ {1}", TempSelectedMission.Requirements.CurrentProgress, TempSelectedMission.Requirements.NeededAmount);
                }

                // The bar fill is the same ratio that the ready check compares against 1.
                InProgressMissionUIs[i].progressBar.fillAmount = TempSelectedMission.Requirements.CurrentProgressPercentage();
            }

            
        }
    }

    /// <summary>
    /// Flags the mission ready in both the runtime data and the save. It shows the turn-in button
    /// in place of the progress bar and raises the tier and global ready counts that
    /// CompleteMission later lowers.
    /// </summary>
    public void MissionReadyForTurnIn(int MissionID)
    {
       
        AllMissions[MissionID].Ready = true;

        MissionSaves[MissionID].Ready = true;

        AllMissionUIs[MissionID].completeButton.SetActive(true);

        AllMissionUIs[MissionID].progressBarHolder.SetActive(false);

        Tiers[AllMissions[MissionID].Tier].ReadyAmount += 1;
        ReadyMissionAmount += 1;

    }

    /// <summary>
    /// Overload that lets a row or button complete a mission by its ID.
    /// </summary>
    public void CompleteMission(int MissionID)
    {
        CompleteMission(AllMissions[MissionID]);
    }

    /// <summary>
    /// Adds the mission to its tier's in-progress list only if that tier is unlocked. Missions in
    /// locked tiers are picked up by AssignAndCheckMissionsAtTier when UnlockTier runs.
    /// </summary>
    public void ActivateMission(Mission mission)
    {
        if (Tiers[mission.Tier].Unlocked)
        {
            Tiers[mission.Tier].InProgressMissionIDs.Add(mission.ID);
        }

    }

    /// <summary>
    /// Turns in a ready mission, clearing Ready and setting Completed in both the data and the
    /// save, then moves its ID between the tier lists and updates the overall progress display.
    /// </summary>
    public void CompleteMission(Mission mission)
    {
        AllMissions[mission.ID].Ready = false;

        MissionSaves[mission.ID].Ready = false;

        AllMissions[mission.ID].Completed = true;

        MissionSaves[mission.ID].Completed = true;

        // The ID is removed before the MissionsTick below, so the completed mission is no longer
        // polled.
        Tiers[mission.Tier].InProgressMissionIDs.Remove(mission.ID);

        CompletedMissionAmount += 1;
        CompletedMissionFloat = CompletedMissionAmount;

        Tiers[mission.Tier].CompletedMissionIDs.Add(mission.ID);

        OverallProgressText.text = string.Format("{0}/{1}", CompletedMissionAmount, AllMissions.Count);

        OverallProgressImage.fillAmount = CompletedMissionFloat / AllMissionFloat;

        // Unlocks run before the tick below, so newly unlocked follow-ups are polled straight away
        // and can become ready at once.
        CheckUnlocks(mission.ID);

        GiveRewards(mission.ID);

        // Moves the row only if the mission's tier is the one on screen. Otherwise the row is
        // picked up on the next SetUIListsToTier.
        AddToCompletedUI(mission);


        // Refreshes progress for the remaining and newly added missions, and restarts the tick
        // timer.
        MissionsTick();

        // The completed mission leaves the ready state, so the tier count drops and the tier
        // indicator hides at zero.
        Tiers[mission.Tier].ReadyAmount -= 1;

        if(Tiers[mission.Tier].ReadyAmount <= 0)
        {
            Tiers[mission.Tier].ReadyUI.SetActive(false);
        }

        ReadyMissionAmount -= 1;

        // Re-sorts and resizes after the row has left the in-progress group.
        SortInProgressMissions();
        ResizeMissionHolder(InProgressMissionVerticalGroup, Tiers[SelectedTier].InProgressMissionIDs.Count);
    }

    /// <summary>
    /// Puts an unlocked mission's row into the visible in-progress group and resizes the group for
    /// the selected tier's new count.
    /// </summary>
    public void AddToInProgressUI(Mission mission)
    {
        if(SelectedTier != mission.Tier)
        {
            return;
        }

        InProgressMissionUIs.Add(AllMissionUIs[mission.ID]);

        AllMissionUIs[mission.ID].transform.SetParent(InProgressMissionVerticalGroup);

        ResizeMissionHolder(InProgressMissionVerticalGroup, Tiers[SelectedTier].InProgressMissionIDs.Count);

    }

    /// <summary>
    /// Moves a completed mission's row from the in-progress list to the completed group. It
    /// switches the row to its completed look: stamp shown, and bar, text and turn-in button
    /// hidden.
    /// </summary>
    public void AddToCompletedUI(Mission mission)
    {
        if (SelectedTier != mission.Tier)
        {
            return;
        }

        InProgressMissionUIs.Remove(AllMissionUIs[mission.ID]);

        CompletedMissionUIs.Add(AllMissionUIs[mission.ID]);

        AllMissionUIs[mission.ID].transform.SetParent(CompletedMissionVerticalGroup);

        AllMissionUIs[mission.ID].completeImage.SetActive(true);

        AllMissionUIs[mission.ID].progressBarHolder.SetActive(false);

        AllMissionUIs[mission.ID].progressUI.enabled = false;

        AllMissionUIs[mission.ID].completeButton.SetActive(false);

        ResizeMissionHolder(CompletedMissionVerticalGroup, Tiers[SelectedTier].CompletedMissionIDs.Count);
    }

    /// <summary>
    /// Gives a row the completed look and refreshes the overall display from the current counters.
    /// It then runs unlocks and rewards for the row's mission, but leaves the counters and the tier
    /// ID lists as they are.
    /// </summary>
    public void AddToCompleted(MissionUI missionUI)
    {
        missionUI.completeButton.SetActive(false);

        missionUI.completeImage.SetActive(true);

        OverallProgressText.text = string.Format("{0}/{1}", CompletedMissionAmount, AllMissions.Count);
     
        OverallProgressImage.fillAmount = CompletedMissionFloat / AllMissionFloat;

        ResizeMissionHolder(CompletedMissionVerticalGroup, CompletedMissionUIs.Count);

        CheckUnlocks(missionUI.AssignedMissionID);

        GiveRewards(missionUI.AssignedMissionID);
    }

    /// <summary>
    /// Applies the mission's reward and shows the reward panel. Cash rewards add money, and any
    /// other reward type unlocks the building given by BuildingID and names its shop category in
    /// the message. Both animators receive the same "Stamp" trigger.
    /// </summary>
    public void GiveRewards(int missionID)
    {
        RewardMissionTitle.text = AllMissions[missionID].Name;

        if (AllMissions[missionID].Rewards.Type == MissionRewards.RewardType.Cash)
        {
            gameController.AddCash(AllMissions[missionID].Rewards.CashReward);

            RewardRewardText.text = string.Format("We're giving you a {0} reward!", AllMissions[missionID].Rewards.RewardDescription);
        }
        else
        {
            gameController.UnlockBuilding(AllMissions[missionID].Rewards.BuildingID);

            RewardRewardText.text = string.Format("You Unlocked the {0}! Find it in the {1} Section of the Cheeky Shop!", gameController.BaseBuildings[AllMissions[missionID].Rewards.BuildingID].Name, gameController.BaseBuildings[AllMissions[missionID].Rewards.BuildingID].Category.ToString());

        }

        RewardUIHolder.SetActive(true);

        AudioManager.instance.PlaySpecificUISound(0);

        CompleteStampAnimator.SetTrigger(CompleteStampAnimHash);

        RewardTextAnimator.SetTrigger(CompleteStampAnimHash);

        
    }

    /// <summary>
    /// Unlocks every mission whose UnlockID equals the completed mission's ID, so one completion
    /// can open several follow-ups. Missions already unlocked or completed are skipped, which keeps
    /// them from being added to an in-progress list a second time.
    /// </summary>
    public void CheckUnlocks(int MissionCompletedID)
    {
        for(int i = 0; i < AllMissionUIs.Count; i++)
        {

            if (AllMissions[AllMissionUIs[i].AssignedMissionID].Unlocked)
            {
                continue;
            }

            if (AllMissions[AllMissionUIs[i].AssignedMissionID].Completed)
            {
                continue;
            }

                if (AllMissions[AllMissionUIs[i].AssignedMissionID].UnlockID == MissionCompletedID)
                {
                    AllMissions[AllMissionUIs[i].AssignedMissionID].Unlocked = true;
                    MissionSaves[AllMissionUIs[i].AssignedMissionID].Unlocked = true;

                    // Added to the tier's list only if that tier is unlocked, and given a visible
                    // row only if it is the selected tier.
                    ActivateMission(AllMissions[AllMissionUIs[i].AssignedMissionID]);

                    if(AllMissions[AllMissionUIs[i].AssignedMissionID].Tier == SelectedTier)
                    {
                        AddToInProgressUI(AllMissions[AllMissionUIs[i].AssignedMissionID]);
                    }
                }

        }
    }

    /// <summary>
    /// Orders in-progress rows by progress, highest first, and applies that order to the rows'
    /// sibling positions.
    /// </summary>
    [Button]
    public void SortInProgressMissions()
    {
        // OrderByDescending is stable, so ties keep their current order. Progress values of 0.9,
        // 0.2 and 1.0 end up as 1.0, 0.9, 0.2.
        InProgressMissionUIs = InProgressMissionUIs.OrderByDescending(o => AllMissions[o.AssignedMissionID].Requirements.CurrentProgressPercentage()).ToList();

        for (int i = 0; i < InProgressMissionUIs.Count; i++)
        {
            InProgressMissionUIs[i].transform.SetSiblingIndex(i);

            // Rows at even sibling positions (0, 2, …) get OffUIColor, and odd positions get
            // NormalUIColor, giving striped rows.
            if (InProgressMissionUIs[i].transform.GetSiblingIndex() % 2 == 0)
            {
                InProgressMissionUIs[i].backgroundImage.color = OffUIColor;
            }
            else
            {
                InProgressMissionUIs[i].backgroundImage.color = NormalUIColor;
            }

        }
    }
    /// <summary>
    /// Orders completed rows by ascending mission ID and applies the same stripe colouring as the
    /// in-progress list.
    /// </summary>
    [Button]
    public void SortCompletedMissions()
    {
        CompletedMissionUIs = CompletedMissionUIs.OrderBy(o => AllMissions[o.AssignedMissionID].ID).ToList();

        for (int i = 0; i < CompletedMissionUIs.Count; i++)
        {
            CompletedMissionUIs[i].transform.SetSiblingIndex(i);

            if (CompletedMissionUIs[i].transform.GetSiblingIndex() % 2 == 0)
            {
                CompletedMissionUIs[i].backgroundImage.color = OffUIColor;
            }
            else
            {
                CompletedMissionUIs[i].backgroundImage.color = NormalUIColor;
            }
        }
    }

    /// <summary>
    /// Five rows fit without resizing, and each further row adds 63 units of height while the
    /// anchored y moves down by half that height. With 8 rows there are 3 extra rows, giving a
    /// height of 189 and an anchored y of -94.5. With 5 or fewer rows, both size and position go
    /// back to zero.
    /// </summary>
    public void ResizeMissionHolder(RectTransform toResize, int childrenAmount)
    {
        int ChildAmountAboveSix = childrenAmount - 5;
        
        Vector2 SizeDelta = toResize.sizeDelta;
        Vector2 AnchorPos = toResize.anchoredPosition;

        if (ChildAmountAboveSix > 0)
        {

            float height = ChildAmountAboveSix * 63f;
            SizeDelta.y = height;

            AnchorPos.y = -(height / 2);
          
        }
        else
        {
            // Both axes are zeroed here, whereas the branch above changes only y.
            SizeDelta = Vector2.zero;

            AnchorPos = Vector2.zero;

        }
        toResize.sizeDelta = SizeDelta;

        toResize.anchoredPosition = AnchorPos;
    }

    /// <summary>
    /// Prepares the missions panel when it opens. It shows the turn-in button for every ready
    /// mission, sets each tier's ready indicator, and re-selects the current tier so the row lists
    /// are rebuilt.
    /// </summary>
    public void OpenMissionsHolder()
    {
        CheckEverything();

        for (int i = 0; i < Tiers.Length; i++)
        {
            if(Tiers[i].ReadyAmount > 0)
            {
                Tiers[i].ReadyUI.SetActive(true);
            }
            else
            {
                Tiers[i].ReadyUI.SetActive(false);
            }
        }

       

        SwitchSelectedTier(SelectedTier);

        InProgressMissionVerticalGroup.gameObject.SetActive(true);

        ResizeMissionHolder(InProgressMissionVerticalGroup, InProgressMissionUIs.Count);
    }

    /// <summary>
    /// Selects a tier. It highlights that tier's button, shows either the locked overlay or, when
    /// the in-progress list is open and the tier has nothing left in progress, the all-done image,
    /// and then rebuilds the visible rows.
    /// </summary>
    public void SwitchSelectedTier(int toTier)
    {
        SelectedTier = toTier;


        for (int i = 0; i < Tiers.Length; i++)
        {
            if (i != SelectedTier)
            {
                Tiers[i].TierButton.color = SwitchImageInActive;
            }
            else
            {
                Tiers[i].TierButton.color = SwitchImageActive;
            }
        }

       


        if (Tiers[SelectedTier].Unlocked)
        {

            LockedTierImage.SetActive(false);


            if (MissionListOpen == 0)
            {
                if (Tiers[SelectedTier].InProgressMissionIDs.Count <= 0)
                {
                    CompletedTierImage.SetActive(true);
                }
                else
                {
                    CompletedTierImage.SetActive(false);
                }
            }
            else
            {
                CompletedTierImage.SetActive(false);
            }
        

        }
        else
        {
            // The tier index doubles as the farm level shown. This matches LoadData, which unlocks
            // tiers 0 through the saved farm level.
            LockedTierReqText.text = string.Format("Requires Farm Level {0}", SelectedTier);

            LockedTierImage.SetActive(true);
        }

        SetUIListsToTier();
    }

    /// <summary>
    /// Parks the current rows under the off-screen holder, then fills both lists from the selected
    /// tier's ID lists. Rows are looked up through AllMissionUIs by mission ID.
    /// </summary>
    public void SetUIListsToTier()
    {
        if(InProgressMissionUIs.Count > 0)
        {
            for(int i = 0; i < InProgressMissionUIs.Count; i++)
            {
                InProgressMissionUIs[i].transform.SetParent(OffScreenInactiveHolder);
                InProgressMissionUIs[i].transform.localPosition = Vector3.zero;
            }
        }

        if(CompletedMissionUIs.Count > 0)
        {
            for(int i = 0; i < CompletedMissionUIs.Count; i++)
            {
                CompletedMissionUIs[i].transform.SetParent(OffScreenInactiveHolder);
                CompletedMissionUIs[i].transform.localPosition = Vector3.zero;
            }
        }


        // The lists are cleared only after the old rows have been parked, so no row stays inside a
        // visible group.
        InProgressMissionUIs.Clear();
        CompletedMissionUIs.Clear();

        for (int i = 0; i < Tiers[SelectedTier].InProgressMissionIDs.Count; i++)
        {
            InProgressMissionUIs.Add(AllMissionUIs[Tiers[SelectedTier].InProgressMissionIDs[i]]);
        }

        for (int i = 0; i < Tiers[SelectedTier].CompletedMissionIDs.Count; i++)
        {
            CompletedMissionUIs.Add(AllMissionUIs[Tiers[SelectedTier].CompletedMissionIDs[i]]);
        }


        SetUIListsToParents();

        

    }

    /// <summary>
    /// Parents the listed rows into their groups, sorts both lists, sizes whichever list is open
    /// and refreshes the progress text.
    /// </summary>
    public void SetUIListsToParents()
    {
        for (int i = 0; i < InProgressMissionUIs.Count; i++)
        {
            InProgressMissionUIs[i].transform.SetParent(InProgressMissionVerticalGroup);
            // SetParent keeps world transform by default, which can change local scale, so the
            // scale is reset to 1.
            InProgressMissionUIs[i].transform.localScale = Vector3.one;
        }

        SortInProgressMissions();

        for (int i = 0; i < CompletedMissionUIs.Count; i++)
        {
            CompletedMissionUIs[i].transform.SetParent(CompletedMissionVerticalGroup);
            CompletedMissionUIs[i].transform.localScale = Vector3.one;

            // Makes sure the stamp is visible, including on rows restored from a save.
            if (!CompletedMissionUIs[i].completeImage.activeSelf)
            {
                CompletedMissionUIs[i].completeImage.SetActive(true);
            }
        }

        SortCompletedMissions();

        // A MissionListOpen of 0 means the in-progress list is shown, and 1 means the completed
        // list.
        if(MissionListOpen == 0)
        {
            ResizeMissionHolder(InProgressMissionVerticalGroup, InProgressMissionUIs.Count);
        }
        else
        {
            ResizeMissionHolder(CompletedMissionVerticalGroup, CompletedMissionUIs.Count);
        }

        UpdateInProgressUI();
    }

    /// <summary>
    /// Shows the in-progress list. It returns early when that list is already open, so repeated
    /// presses do no work.
    /// </summary>
    public void SwitchToInprogressList()
    {
        if(MissionListOpen == 0)
        {
            return;
        }

        MissionListOpen = 0;

        

        ResizeMissionHolder(InProgressMissionVerticalGroup, InProgressMissionUIs.Count);

        SortInProgressMissions();

        // With no in-progress missions in this tier, the all-done image is shown.
        if(Tiers[SelectedTier].InProgressMissionIDs.Count <= 0)
        {
            CompletedTierImage.SetActive(true);
        }

        InProgressSwitchImage.color = SwitchImageActive;

        CompletedSwitchImage.color = SwitchImageInActive;

        CompletedViewport.gameObject.SetActive(false);
        InProgressViewport.gameObject.SetActive(true);

    }
    /// <summary>
    /// Shows the completed list, hiding the all-done image, which belongs only to the in-progress
    /// view.
    /// </summary>
    public void SwitchToCompletedList()
    {
        if (MissionListOpen == 1)
        {
            return;
        }

        if (CompletedTierImage.activeSelf)
        {
            CompletedTierImage.SetActive(false);
        }

        MissionListOpen = 1;

        ResizeMissionHolder(CompletedMissionVerticalGroup, CompletedMissionUIs.Count);

        SortCompletedMissions();

        InProgressSwitchImage.color = SwitchImageInActive;

        CompletedSwitchImage.color = SwitchImageActive;

        InProgressViewport.gameObject.SetActive(false);
        CompletedViewport.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the reward panel that GiveRewards opened.
    /// </summary>
    public void HideRewards()
    {
        RewardUIHolder.SetActive(false);
    }

    /// <summary>
    /// New-game setup: fills each unlocked tier's in-progress list with the missions that start
    /// unlocked.
    /// </summary>
    public void FirstPlaySetUp()
    {
        for(int i = 0; i < AllMissions.Count; i++)
        {

            if (!Tiers[AllMissions[i].Tier].Unlocked)
            {
                continue;
            }

            if(AllMissions[i].Unlocked)
            {
                ActivateMission(AllMissions[i]);
            }
        }

        CompletedMissionFloat = 0;
    }

    /// <summary>
    /// Restores state from a save, in this order: save entries and counters, tier unlocks up to the
    /// farm level, mission flags, then the per-tier ID lists, row visuals and ready counts.
    /// </summary>
    public void LoadData(UserData loadData)
    {
        MissionSaves = loadData.iUser.missionSaves;

        CompletedMissionAmount = loadData.iUser.completedMissions;
        CompletedMissionFloat = CompletedMissionAmount;

        //Do Unlocks
        int TierClear = loadData.iUser.farmBoundsLevel;
        // Uses "<=", so farm level 2 unlocks tiers 0, 1 and 2. The level must therefore be below
        // Tiers.Length.
        for (int i = 0; i <= TierClear; i++)
        {
            Tiers[i].Unlocked = true;

        }

        // Needs MissionSaves assigned above, because it copies flags from them by index.
        AssignMissionStatesFromSave();

        int TempTier = 0;
        for(int i = 0; i < AllMissions.Count; i++)
        {
            // Missions in locked tiers keep their saved flags but go into no list until that tier
            // is unlocked.
            if (!Tiers[AllMissions[i].Tier].Unlocked)
            {

                continue;

            }

            TempTier = AllMissions[i].Tier;

            if (AllMissions[i].Completed)
            {
                Tiers[TempTier].CompletedMissionIDs.Add(AllMissions[i].ID);

                AllMissionUIs[i].completeImage.SetActive(true);
                AllMissionUIs[i].progressBarHolder.SetActive(false);
                AllMissionUIs[i].progressUI.enabled = false;
                AllMissionUIs[i].completeButton.SetActive(false);

                // Re-applies building rewards without a shop re-sort each time. The single
                // SortAllShopPanels call at the end sorts once.
                if(AllMissions[i].Rewards.Type == MissionRewards.RewardType.BuildingUnlock)
                {
                    if (gameController.BaseBuildings[AllMissions[i].Rewards.BuildingID].Unlocked == false)
                    {
                        gameController.UnlockBuildingNoSort(AllMissions[i].Rewards.BuildingID);
                    }
                }

                // Unlocks follow-ups of this completed mission that are still locked in the saved
                // flags.
                CheckUnlocks(AllMissions[i].ID);

            }
            else
            {
                if (AllMissions[i].Unlocked)
                {
                    Tiers[TempTier].InProgressMissionIDs.Add(AllMissions[i].ID);

                    // Restored ready missions show full progress and the turn-in button, and count
                    // toward both ready totals.
                    if (AllMissions[i].Ready)
                    {
                        Tiers[TempTier].ReadyAmount += 1;
                        AllMissions[i].Requirements.CurrentProgress = AllMissions[i].Requirements.NeededAmount;

                        AllMissionUIs[i].completeButton.SetActive(true);

                        AllMissionUIs[i].progressBarHolder.SetActive(false);

                        ReadyMissionAmount += 1;
                    }
                }
            }

        }

        AllMissionFloat = AllMissions.Count;

        // For example, 4 completed out of 20 missions shows "4/20" with a fill of 0.2.
        OverallProgressText.text = string.Format("{0}/{1}", CompletedMissionAmount, AllMissionFloat);
        OverallProgressImage.fillAmount = CompletedMissionFloat / AllMissionFloat;

        uiHandler.SortAllShopPanels();
    }
    
    /// <summary>
    /// Copies the saved flags onto the missions by index. It expects MissionSaves to have at least
    /// one entry per mission, in the same order.
    /// </summary>
    public void AssignMissionStatesFromSave()
    {
        for(int i = 0; i < AllMissions.Count; i++)
        {
            AllMissions[i].Completed = MissionSaves[i].Completed;
            AllMissions[i].Ready = MissionSaves[i].Ready;
            AllMissions[i].Unlocked = MissionSaves[i].Unlocked;
        }
    }

    /// <summary>
    /// Unlocks every tier up to and including tierToUnlock, then fills only that tier's in-progress
    /// list from missions already flagged Unlocked.
    /// </summary>
    public void UnlockTier(int tierToUnlock)
    {
        //Unlock Tier
        for(int i = 0; i <= tierToUnlock; i++)
        {
            Tiers[i].Unlocked = true;

        }

        


        AssignAndCheckMissionsAtTier(tierToUnlock);

    }

    /// <summary>
    /// Shows the turn-in button on every ready mission. The same index i is used for the data and
    /// the row, relying on row index matching mission ID.
    /// </summary>
    public void CheckEverything()
    {

        for(int i = 0; i < AllMissionUIs.Count; i++)
        {
            if (AllMissions[i].Ready)
            {
                if (!AllMissionUIs[i].completeButton.activeSelf)
                {
                    AllMissionUIs[i].completeButton.SetActive(true);
                }
            }

        }
    }

    /// <summary>
    /// Adds the tier's unlocked, not completed missions to its in-progress list. The completed list
    /// isn't touched.
    /// </summary>
    public void AssignAndCheckMissionsAtTier(int tier)
    {
        for (int i = 0; i < AllMissions.Count; i++)
        {
            if (!AllMissions[i].Unlocked)
            {
                continue;
            }

            if (AllMissions[i].Tier == tier)
            {
                if (!AllMissions[i].Completed)
                {
                    Tiers[tier].InProgressMissionIDs.Add(AllMissions[i].ID);
                }
            }
        }
    }

    /// <summary>
    /// Inspector tool that clears and rebuilds every tier's ID lists from the current mission
    /// flags. At most one tier matches each mission.
    /// </summary>
    [Button]
    public void AssignMissionsToTiers()
    {
        for (int i = 0; i < Tiers.Length; i++)
        {
            Tiers[i].InProgressMissionIDs.Clear();
            Tiers[i].CompletedMissionIDs.Clear();
        }

        for(int i = 0; i < AllMissions.Count; i++)
        {
            for(int c = 0; c < Tiers.Length; c++)
            {

                if (AllMissions[i].Tier == c && AllMissions[i].Unlocked)
                {
                    if (!AllMissions[i].Completed)
                    {
                        Tiers[c].InProgressMissionIDs.Add(AllMissions[i].ID);
                    }
                    else
                    {
                        Tiers[c].CompletedMissionIDs.Add(AllMissions[i].ID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inspector tool that re-applies each mission's data to its row's text.
    /// </summary>
    [Button]
    public void UpdateUIValues()
    {
        for (int i = 0; i < AllMissionUIs.Count; i++)
        {
            AllMissionUIs[i].AssignUIText(AllMissions[AllMissionUIs[i].AssignedMissionID]);
        }
    }

    /// <summary>
    /// Inspector tool that destroys all parked rows and creates one new row per mission under the
    /// off-screen holder. DestroyImmediate is used so the destruction also works outside play mode.
    /// </summary>
    [Button]
    public void CreateAndAssignAllUI()
    {
        // The outer loop repeats the destroy pass until the holder has no children left.
        while (OffScreenInactiveHolder.childCount > 0)
        {
            foreach (Transform child in OffScreenInactiveHolder)
            {
                DestroyImmediate(child.gameObject);
            }
        }

        AllMissionUIs.Clear();

        for (int i = 0; i < AllMissions.Count; i++)
        {
            MissionUI missionUI = Instantiate(MissionUIPrefab.gameObject, Vector3.zero, Quaternion.identity, OffScreenInactiveHolder).GetComponent<MissionUI>();

            // The row's assigned ID is the list index, which sets up the index-equals-ID rule the
            // lookups depend on.
            missionUI.AssignedMissionID = i;
            missionUI.AssignUIText(AllMissions[i]);
            missionUI.gameObject.name = string.Format("Mission {0}: {1}", i, AllMissions[i].Name);
            missionUI.missionsHandler = this;


            AllMissionUIs.Add(missionUI);
        }

        OverallProgressText.text = string.Format("{0}/{1}", 0, AllMissions.Count);

    }

    /// <summary>
    /// Inspector tool that builds one save entry per mission, with ID set to its index and flags
    /// copied from the mission's current state.
    /// </summary>
    [Button]
    public void CreateMissionSaves()
    {
        MissionSaves = new MissionSave[AllMissions.Count];

        for(int i = 0; i < AllMissions.Count; i++)
        {
            MissionSaves[i] = new MissionSave();

            MissionSaves[i].ID = i;
            MissionSaves[i].Unlocked = AllMissions[i].Unlocked;
            MissionSaves[i].Ready = AllMissions[i].Ready;
            MissionSaves[i].Completed = AllMissions[i].Completed;

        }
    }

    /// <summary>
    /// Inspector tool that logs how many missions belong to tiers 0 to 3. Missions in any other
    /// tier aren't counted.
    /// </summary>
    [Button]
    public void CheckAmountInTiers()
    {
        int amountInTier = 0;

        for(int i =0; i < AllMissions.Count; i++)
        {

            if(AllMissions[i].Tier == 0)
            {
                amountInTier += 1;
            }
        }

        Debug.Log("Amount in Tier 0: " + amountInTier);

        amountInTier = 0;

        for (int i = 0; i < AllMissions.Count; i++)
        {

            if (AllMissions[i].Tier == 1)
            {
                amountInTier += 1;
            }
        }

        Debug.Log("Amount in Tier 1: " + amountInTier);

        amountInTier = 0;

        for (int i = 0; i < AllMissions.Count; i++)
        {

            if (AllMissions[i].Tier == 2)
            {
                amountInTier += 1;
            }
        }

        Debug.Log("Amount in Tier 2: " + amountInTier);

        amountInTier = 0;

        for (int i = 0; i < AllMissions.Count; i++)
        {

            if (AllMissions[i].Tier == 3)
            {
                amountInTier += 1;
            }
        }

        Debug.Log("Amount in Tier 3: " + amountInTier);

        amountInTier = 0;
    }

}
