/*
 * Builds the scene objects behind the farm's building ring, upgrade panel, construction controls,
 * chicken menu and missions panel, and hands each piece to the handler component that drives it.
 * Each builder adds objects under a given root and stores them in the handler's fields, some by
 * composed names through Set and Parts. It also parks or deactivates whatever should start hidden.
 * InfoRing must run before Construction, because it creates the shared constructionButtons
 * dictionary that ConstructionButtons writes into. Running InfoRing again later would replace that
 * dictionary and lose the cancel-build buttons. UpgradePanel is reached only through InfoRing, and
 * Missions ends by asking MissionsHandler to build and save its rows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    // The info ring over a selected building (its buttons, quick stats, refill and sell, hatch and the edit
    // buttons of construction mode), the upgrade panel, the construction UI of a building being placed, the
    // chicken menu and popup, and the missions panel with a MissionUI per mission.
    public static partial class FarmUI
    {
        /// <summary>
        /// Local position that hides ring parts by parking them far below the canvas. InfoRing
        /// gives the same vector to the ring as offscreenVector and also uses it for the incubator
        /// stats, the refill holder and the hatch button.
        /// </summary>
        static readonly Vector3 ringOffScreen = new Vector3(0, -3000, 0);
        // The construction buttons by name, and the ring's egg shop button (the tutorial points at them)
        static Dictionary<string, ConstructionButton> constructionButtons;
        /// <summary>
        /// Kept in a static field as well as on the ring, so the button can still be reached after
        /// InfoRing returns.
        /// </summary>
        static Button ringEggShopButton;

        /// <summary>
        /// Builds the ring under root, starting off screen, and fills the InfoRingHandler's fields
        /// with its buttons, stat readouts, edit controls, refill controls and hatch display. Ends
        /// by building the upgrade panel, whose close button calls back into this ring.
        /// </summary>
        static void InfoRing(UIHandler ui, Transform root)
        {
            // CanvasRect is the same canvasRect later given to the chicken popup.
            InfoRingHandler ring = Add<InfoRingHandler>("InfoRing", root);
            ring.transform.localPosition = ringOffScreen;
            ring.offscreenVector = ringOffScreen;
            ring.CanvasRect = canvasRect;
            // Two base offsets for the quick stats: one for most buildings (to the right) and one
            // for incubators (above).
            ring.MostStatsBasePosition = new Vector3(120, 0, 0);
            ring.IncuStatsBasePosition = new Vector3(0, 150, 0);
            // Tints for the hatched chicken's stats: white at zero, green above zero, red below.
            ring.hatchedEggZeroColor = White;
            ring.hatchedEggPositiveColor = new Color(0.3f, 0.8f, 0.3f, 1f);
            ring.hatchedEggNegativeColor = new Color(0.9f, 0.25f, 0.2f, 1f);
            Transform t = ring.transform;
            // Nothing selected yet: the inspector holds None
            Play.Build.None(ring, "CurrentTarget", "SelectedBuilding", "SelectedBuildingInScene");

            ring.ButtonHolder = Add<RectTransform>("RingButtons", t);
            // The upgrade button and the upgrade panel's close button both call
            // ToggleUpgradeInterface, so opening and closing the panel go through one method on
            // the ring.
            Button upgrade = Button("UpgradeButton", ring.ButtonHolder, ring.ToggleUpgradeInterface, "Upgrade");
            ring.UpgradeButton = upgrade.gameObject;
            ring.UpgradeButtonImage = upgrade.GetComponent<Image>();
            ringEggShopButton = Button("EggShopButton", ring.ButtonHolder, ui.ToggleEggShop, "Eggs");
            ring.EggShopButton = ringEggShopButton.gameObject;
            // The Move button does not act on the ring; it switches the ConstructionHandler into
            // construction mode, which shows the edit buttons built below.
            ring.CustomizeButton = Button("CustomizeButton", ring.ButtonHolder, On<ConstructionHandler>(c => c.ToggleConstructionMode()), "Move").gameObject;
            ring.CloseButton = Button("RingCloseButton", ring.ButtonHolder, ring.HideRing, "Close").gameObject;

            ring.QuickInfoHolder = Add<RectTransform>("QuickInfo", t);
            ring.MostStatsTransform = Add<RectTransform>("QuickStats", ring.QuickInfoHolder);
            // For each stat, a holder plus a value text are built and assigned to ring members by
            // composed name. For "Food", for example, the members are QuickFoodStats and
            // QuickFoodValue, so these strings must match the ring's member names.
            foreach (string stat in new[] { "Space", "Food", "Water", "Happy" })
            {
                GameObject holder = Play.Build.UI("Quick" + stat + "Stats", ring.MostStatsTransform);
                Set(ring, "Quick" + stat + "Stats", holder);
                Set(ring, "Quick" + stat + "Value", Text("Quick" + stat + "Value", holder.transform));
            }
            // The incubator readout sits beside QuickStats, not inside it, and starts parked off
            // screen with the text "Empty".
            ring.QuickIncubatorStats = Play.Build.UI("QuickIncubatorStats", ring.QuickInfoHolder);
            ring.QuickIncbuatorValue = Text("QuickIncubatorValue", ring.QuickIncubatorStats.transform, "Empty");
            ring.QuickIncubatorStats.transform.localPosition = ringOffScreen;

            // Construction mode's buttons around the selected building: move, rotate, put down, delete
            ring.EditHolder = Add<RectTransform>("EditButtons", t);
            // Must be created before either ConstructionButtons call, since that method indexes
            // into it; Construction depends on this line having run.
            constructionButtons = new Dictionary<string, ConstructionButton>();
            // With prefix "Edit" this registers EditMoveButton, EditRotateButton, EditPlaceButton
            // and DeleteButton, names that differ from the placement set so both sets share the
            // dictionary.
            ConstructionButtons(ring.EditHolder, "Edit", ConstructionButton.ButtonType.Delete, "DeleteButton");
            // The edit-mode collision image belongs to the ConstructionHandler but lives under the
            // edit buttons, and stays disabled until the handler turns it on.
            ui.ConstructionHandler.TempCollisionImageEdit = Add<Image>("EditCollisionImage", ring.EditHolder);
            ui.ConstructionHandler.TempCollisionImageEdit.enabled = false;
            // Deactivated after the buttons and the image are added, so the whole edit set starts
            // hidden together.
            ring.EditHolder.gameObject.SetActive(false);

            // Refill a drained building for cash, or sell a coop's eggs
            ring.RefillStatsHolder = Add<RectTransform>("RefillStats", t);
            // The refill holder starts parked off screen, like the other ring parts that appear
            // only for some buildings.
            ring.RefillStatsHolder.localPosition = ringOffScreen;
            ring.RefillStatsText = Text("RefillStatsText", ring.RefillStatsHolder);
            ring.RefillBarImage = Add<Image>("RefillBar", ring.RefillStatsHolder);
            ring.RefillBarButton = Button("RefillButton", ring.RefillStatsHolder, ring.RefillSelectedBuilding).gameObject;
            // The cost text is a child of the refill button, so it moves and hides with it.
            ring.RefillCostText = Text("RefillCost", ring.RefillBarButton.transform);
            ring.SellEggsButton = Button("SellEggsButton", ring.RefillStatsHolder, ring.SellEggsFromSelectedBuilding, "Sell Eggs").gameObject;

            // Hatching: the hatch button under the target camera, then the new chicken's stats
            ring.hatchButton = Button("HatchButton", t, ring.TappedHatchButton, "Hatch!", false).gameObject;
            // Parked off screen rather than deactivated, so the button object stays active while
            // it is out of view.
            ring.hatchButton.transform.localPosition = ringOffScreen;
            ring.hatchedEggStatHolder = Play.Build.UI("HatchedEggStats", t);
            // The hatched chicken's stat panel gets its own Animator; the panel is deactivated at
            // the end, after its text parts are attached.
            ring.hatchedEggStatAnimator = ring.hatchedEggStatHolder.AddComponent<Animator>();
            Parts(ring, ring.hatchedEggStatHolder.transform, "hatchedEggName", "hatchedEggRarity", "hatchedEggQuality",
                "hatchedEggHappiness", "hatchedEggFood", "hatchedEggWater", "hatchedEggSpace");
            ring.hatchedEggStatHolder.SetActive(false);

            UpgradePanel(ring, root);
        }

        // A building's stats now and at its next level; its button buys the level (an incubator's: its speed)
        static void UpgradePanel(InfoRingHandler ring, Transform root)
        {
            InfoPanelInterface panel = Add<InfoPanelInterface>("UpgradePanel", root);
            panel.transform.localScale = Vector3.zero;
            Transform t = panel.transform;
            Parts(panel, t, "nameText", "levelText", "costText", "levelDivider");
            // Each row pairs a holder's member name with the member name of its text. For example,
            // "foodHolder" becomes a GameObject whose child text is stored as foodCurrText.
            string[,] holders =
            {
                { "currChickenHolder", "currChickensText" }, { "maxChickenHolder", "maxChickensCurrText" },
                { "levelMaxChickenHolder", "maxChickensToText" }, { "foodHolder", "foodCurrText" },
                { "levelFoodHolder", "foodToText" }, { "waterHolder", "waterCurrText" }, { "levelWaterHolder", "waterToText" },
                { "happinessHolder", "happinessCurrText" }, { "levelHappinessHolder", "happinessToText" },
                { "incubatorSpeedHolder", "incubatorSpeedCurText" }, { "levelIncubatorSpeedHolder", "incubatorSpeedToText" },
                { "eggStorageHolder", "eggStorageCurrText" }, { "levelEggStorageHolder", "eggStorageToText" },
                { "eggQualityHolder", "eggQualityCurrText" }, { "levelEggQualityHolder", "eggQualityToText" },
            };
            // GetLength(0) counts the rows, 15 here, and every holder starts inactive so the panel
            // shows only the rows that apply to the building.
            for (int i = 0; i < holders.GetLength(0); i++)
            {
                GameObject holder = Play.Build.UI(holders[i, 0], t);
                Set(panel, holders[i, 0], holder);
                Set(panel, holders[i, 1], Text(holders[i, 1], holder.transform));
                holder.SetActive(false);
            }
            panel.panelButton = Add<InfoPanelButton>("UpgradeBuildingButton", t);
            // The upgrade button is an InfoPanelButton with an Image added beside it, not a UI
            // Button.
            panel.panelButton.gameObject.AddComponent<Image>();
            Button("UpgradePanelCloseButton", t, ring.ToggleUpgradeInterface, "Close");
        }

        // The building being placed from the shop: move, rotate, place, or drop it
        static void Construction(ConstructionHandler construction, Transform root)
        {
            RectTransform ui = Add<RectTransform>("ConstructionUI", root);
            construction.ConstructionUI = ui;
            ui.localPosition = new Vector3(0, -500, 0);
            // An empty prefix gives MoveButton, RotateButton, PlaceButton and CancelBuildButton.
            // This call throws if InfoRing has not yet created constructionButtons.
            ConstructionButtons(ui, "", ConstructionButton.ButtonType.Delete, "CancelBuildButton");
            construction.TempCollisionImage = Add<Image>("CollisionImage", ui);
            construction.TempCollisionImage.enabled = false;
            // The title is added under root, not under the construction UI, and starts inactive.
            construction.ConstructionModeTitle = Text("ConstructionModeTitle", root, "Construction Mode").gameObject;
            construction.ConstructionModeTitle.SetActive(false);
        }

        /// <summary>
        /// Adds four ConstructionButtons, always Move, Rotate and Place and then the caller's last
        /// button, each with an Image. Each is stored in constructionButtons by its name, so a
        /// repeated name replaces the earlier entry.
        /// </summary>
        static void ConstructionButtons(Transform parent, string prefix, ConstructionButton.ButtonType last, string lastName)
        {
            var buttons = new (string name, ConstructionButton.ButtonType type)[]
            {
                (prefix + "MoveButton", ConstructionButton.ButtonType.Move), (prefix + "RotateButton", ConstructionButton.ButtonType.Rotate),
                (prefix + "PlaceButton", ConstructionButton.ButtonType.Place), (lastName, last),
            };
            foreach (var (name, type) in buttons)
            {
                ConstructionButton button = Add<ConstructionButton>(name, parent);
                button.gameObject.AddComponent<Image>();
                button.Type = type;
                constructionButtons[name] = button;
            }
        }

        // ChickenMenu and the popup over a tapped chicken live beside their panels (they run while those are shut)
        static void ChickenMenus(UIHandler ui, Transform root)
        {
            // The same ChickenMenu is stored in two UIHandler fields, chickenMenu and
            // ChickenMenuHandler.
            ChickenMenu menu = Play.Build.Add<ChickenMenu>("ChickenMenuHandler", root);
            ui.chickenMenu = menu;
            ui.ChickenMenuHandler = menu;
            Play.Build.None(menu, "SelectedChicken");
            Transform panel = Panel("ChickenMenu", root, false);
            ui.ChickenMenuObject = panel.gameObject;
            menu.ChickenAmountText = Text("ChickenAmount", panel);
            menu.SelectedNameText = Text("SelectedChickenName", panel);
            menu.SelectedInfoText = Text("SelectedChickenInfo", panel);
            menu.ChickenListHolder = Panel("ChickenList", panel);
            Button("RehomeButton", panel, menu.RehomeSelectedChicken, "Rehome");
            Button("ChickenMenuCloseButton", panel, ui.ToggleChickenMenu, "Close");

            // Template for one row of the chicken list: a label, an Image and a Button, stored as
            // ChickenItemPrefab rather than placed in the list.
            GameObject item = Engine.Prefab("ChickenItem");
            Text("ChickenItemText", item.transform);
            item.AddComponent<Image>();
            item.AddComponent<Button>();
            menu.ChickenItemPrefab = item;

            // The popup shares canvasRect with the info ring and starts inactive with no target.
            ChickenInfoPopup popup = Add<ChickenInfoPopup>("ChickenInfoPopup", root);
            popup.CanvasRect = canvasRect;
            popup.NameText = Text("ChickenPopupName", popup.transform);
            popup.RarityText = Text("ChickenPopupRarity", popup.transform);
            Play.Build.None(popup, "CurrentTarget");
            popup.gameObject.SetActive(false);
        }

        // The missions panel: a tab per tier (tier N unlocks at farm level N), in-progress and completed lists,
        // the overall progress and the reward shown when a mission is turned in
        static void Missions(UIHandler ui, Transform root)
        {
            MissionsHandler missions = Play.Build.Add<MissionsHandler>("MissionsHandler", root);
            // The mission definitions are loaded from the "Missions" data, not built here.
            missions.AllMissions = Play.Build.Data<List<Mission>>("Missions");
            missions.SwitchImageActive = White;
            missions.SwitchImageInActive = new Color(0.6f, 0.6f, 0.6f, 1f);
            missions.NormalUIColor = new Color(0.95f, 0.9f, 0.8f, 1f);
            missions.OffUIColor = new Color(0.85f, 0.8f, 0.7f, 1f);
            missions.MissionReadyUI = Text("MissionReady", root, "!").gameObject;

            Transform panel = Panel("Missions", root, false);
            ui.MissionsMenuObject = panel.gameObject;
            // Four tiers, numbered 0 to 3. Only tier 0 starts unlocked, and its tab label reads
            // "Tier 1".
            missions.Tiers = new MissionsHandler.Tier[4];
            for (int i = 0; i < missions.Tiers.Length; i++)
            {
                // Copies i before the lambda captures it. A C# for loop shares one i, so without
                // the copy every tab would call SwitchSelectedTier(4).
                int tier = i;
                Button tab = Button("Tier" + i + "Button", panel, () => missions.SwitchSelectedTier(tier));
                missions.Tiers[i] = new MissionsHandler.Tier
                {
                    TierNumber = i,
                    Unlocked = i == 0,
                    InProgressMissionIDs = new List<int>(),
                    CompletedMissionIDs = new List<int>(),
                    TierButton = Text("Tier" + i + "Text", tab.transform, "Tier " + (i + 1)),
                    ReadyUI = Text("Tier" + i + "Ready", tab.transform, "!").gameObject,
                };
                missions.Tiers[i].ReadyUI.SetActive(false);
            }
            missions.OverallProgressText = Text("OverallProgress", panel);
            missions.OverallProgressImage = Add<Image>("OverallProgressBar", panel);
            // The overall bar starts empty, with a fill of 0.
            missions.OverallProgressImage.fillAmount = 0;
            // Each list tab's label text is what MissionsHandler keeps as its switch image for
            // that list.
            missions.InProgressSwitchImage = Text("InProgressTabText", Button("InProgressTab", panel, missions.SwitchToInprogressList).transform, "In Progress");
            missions.CompletedSwitchImage = Text("CompletedTabText", Button("CompletedTab", panel, missions.SwitchToCompletedList).transform, "Completed");
            missions.InProgressViewport = Play.Build.UI("InProgressViewport", panel);
            missions.InProgressMissionVerticalGroup = Add<RectTransform>("InProgressMissions", missions.InProgressViewport.transform);
            missions.CompletedViewport = Play.Build.UI("CompletedViewport", panel);
            missions.CompletedMissionVerticalGroup = Add<RectTransform>("CompletedMissions", missions.CompletedViewport.transform);
            // The completed list starts hidden, so the in-progress list is the one shown first.
            missions.CompletedViewport.SetActive(false);
            missions.LockedTierImage = Play.Build.UI("LockedTier", panel);
            missions.LockedTierReqText = Text("LockedTierText", missions.LockedTierImage.transform);
            missions.LockedTierImage.SetActive(false);
            missions.CompletedTierImage = Text("TierComplete", panel, "All done here!").gameObject;
            missions.CompletedTierImage.SetActive(false);
            missions.RewardUIHolder = Play.Build.UI("MissionReward", panel);
            missions.RewardMissionTitle = Text("RewardMissionTitle", missions.RewardUIHolder.transform);
            missions.RewardRewardText = Text("RewardText", missions.RewardUIHolder.transform);
            // The reward holder and its reward text each get an Animator, and the holder starts
            // inactive until a mission is turned in.
            missions.CompleteStampAnimator = missions.RewardUIHolder.AddComponent<Animator>();
            missions.RewardTextAnimator = missions.RewardRewardText.gameObject.AddComponent<Animator>();
            Button("RewardOkButton", missions.RewardUIHolder.transform, missions.HideRewards, "OK", false);
            missions.RewardUIHolder.SetActive(false);
            Button("MissionsCloseButton", panel, ui.ToggleMissionsMenu, "Close");

            // The mission UIs and saves, as the editor buttons made them (CreateAndAssignAllUI, CreateMissionSaves)
            missions.OffScreenInactiveHolder = Panel("OffScreenMissions", missions.transform, false);
            // The prefab, the off-screen holder and an empty AllMissionUIs list are all set before
            // CreateAndAssignAllUI is called.
            missions.MissionUIPrefab = MissionUIPrefab();
            missions.AllMissionUIs = new List<MissionUI>();
            missions.CreateAndAssignAllUI();
            missions.CreateMissionSaves();
            // Wires completion for whatever MissionUIs are in AllMissionUIs after the two calls
            // above. MissionUIPrefab gives completeButton a Button, so GetComponent finds one
            // there.
            foreach (MissionUI mission in missions.AllMissionUIs)
                mission.completeButton.GetComponent<Button>().onClick.AddListener(mission.CompleteMission);
        }

        // One mission's row: name, reward, progress bar; the complete button shows once it's ready
        static MissionUI MissionUIPrefab()
        {
            GameObject row = Engine.Prefab("MissionUI");
            Transform t = row.transform;
            TextMeshProUGUI id = Text("MissionId", t), name = Text("MissionName", t), reward = Text("MissionReward", t),
                progress = Text("MissionProgress", t);
            GameObject bar = Play.Build.UI("ProgressBarHolder", t);
            Image progressBar = Add<Image>("ProgressBar", bar.transform);
            GameObject complete = Play.Build.UI("CompleteButton", t);
            complete.AddComponent<Image>();
            complete.AddComponent<Button>();
            complete.SetActive(false);
            GameObject done = Text("Completed", t, "Complete!").gameObject;
            done.SetActive(false);

            // The MissionUI and its background Image go on the row itself, after the children
            // exist, and are returned in place of the row GameObject.
            MissionUI ui = row.AddComponent<MissionUI>();
            ui.backgroundImage = row.AddComponent<Image>();
            ui.idUI = id;
            ui.nameUI = name;
            ui.rewardUI = reward;
            ui.progressUI = progress;
            ui.progressBarHolder = bar;
            ui.progressBar = progressBar;
            ui.completeButton = complete;
            ui.completeImage = done;
            return ui;
        }
    }
}
