/*
 * Plays the farm's progress systems from a fresh game and checks the state and on-screen text they
 * leave behind. Each test starts with TestGame.NewGame and drives the game with play command
 * strings through TestGame.Run. Where a purchase needs money, it writes cash straight into
 * Farm.CurrentCash. Results are read back from the handlers and from UI text fields. Shared
 * helpers build the common command sequences: placing a bought building, hatching a normal egg,
 * and Refused, which wraps an action that should fail and checks it left cash and incubating eggs
 * untouched. Every test ends by asserting that Engine.Exceptions is empty, so an error thrown
 * along the way fails the test even when the other checks pass.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    // The farm's eggs and chickens, farm level, missions, alerts, camera, options,
    // and the info panels, played from a new game after the tutorial, and the rules they rest on.
    public class FarmProgressTests
    {
        /// <summary>
        /// The tap command for the incubator the tutorial leaves on the farm. It is an
        /// expression-bodied property, so the incubator is looked up again on each use and the tap
        /// follows it if it has moved.
        /// </summary>
        static string TapIncubator => Tap(Placed("Incubator"));

        static ChickenHandler Chickens => ChickenHandler.instance;
        /// <summary>
        /// FindObjectOfType runs on every access, so after TestGame.Restart the tests reach the
        /// handler in the newly loaded scene.
        /// </summary>
        static MissionsHandler Missions => Object.FindObjectOfType<MissionsHandler>();

        // Cash straight into the game's state, only to afford what a test needs
        static void Afford(long cash) => Farm.CurrentCash = cash;

        /// <summary>
        /// Appends .text to a handler path and reads it through TestGame.Get. The tests therefore
        /// compare what the player sees, such as "$38", rather than the number behind it.
        /// </summary>
        static string Text(string path) => TestGame.Get<string>(path + ".text");

        // Buys a building from its shop section and places it at a screen point (free spots on the level 0 farm:
        // 595 756, 1325 756, 595 324)
        static void Place(string section, string building, string at) => TestGame.Run("click ShopButton",
            $"click {section}SectionButton", $"click {building} Buy Button", "drag 960 540 " + at, "click PlaceButton", "click ShopCloseButton");

        // A normal egg bought into the incubator, hatched and welcomed
        static void HatchAnEgg() => TestGame.Run(TapIncubator, "click EggShopButton", "click EggBuyButton", "wait 30",
            "click HatchButton", "wait 2", "click HatchButton");

        // What a refused purchase shows; it takes no cash and puts no egg in
        static string Refused(params string[] commands)
        {
            // Cash and egg count taken before the commands run. The two Equal checks after them
            // are what make a refusal mean that nothing was charged and no egg went in.
            long cash = Farm.CurrentCash;
            int eggs = Chickens.currentIncubatingEggs;
            // The alert title is blanked first, so the text read afterwards can only come from an
            // alert these commands raised, not one left over from an earlier step.
            Alerts.AlertNameUI.text = "";
            TestGame.Run(commands);
            Assert.Equal(cash, Farm.CurrentCash);
            Assert.Equal(eggs, Chickens.currentIncubatingEggs);
            string shown = Alerts.AlertNameUI.text;
            // The alert is accepted before returning, so the popup is closed for whatever the test
            // does next.
            TestGame.Run("click AlertAcceptButton");
            return shown;
        }

        #region Eggs and chickens

        [Fact]
        public void AnEggBoughtIntoTheIncubatorHatchesANamedChickenOntoTheFarm()
        {
            TestGame.NewGame();
            Afford(1000);
            string[] names = Chickens.AvaliableNames.ToArray();

            // With one normal chicken, the price is 25 x 1.5 = 37.5, shown as $38, and the hatch
            // time is 20 x 1.1 = 22 seconds.
            TestGame.Run(TapIncubator, "click EggShopButton");
            // the second normal egg: $25 x (1 + 0.5 x 1 normal chicken), 20 s x (1 + 0.1 x 1)
            Assert.Equal("$38", Text("UIHandler.EggPanelCost"));
            Assert.Equal("22s to hatch", Text("UIHandler.EggPanelTime"));
            TestGame.Run("click EggBuyButton");
            // 1000 - 38 = 962, so the rounded price shown is the price charged.
            Assert.Equal(962, Farm.CurrentCash);
            Assert.Equal(1, Chickens.currentIncubatingNormalEggs);
            // the egg holds its chicken's room, food and water; the next egg costs more
            Assert.Equal((2, 2, 2), (Farm.AvaliableSpace, Farm.CurrentFoodAvaliable, Farm.CurrentWaterAvaliable));
            // $50 fits the same formula if the incubating egg counts as a second normal chicken:
            // 25 x (1 + 0.5 x 2) = 50.
            Assert.Equal("$50", Text("UIHandler.NormalEggCostUI"));

            // 21 seconds is short of the 22-second hatch, so the flock is still one chicken.
            TestGame.Run("wait 21");
            Assert.Equal(1, Chickens.ChickenAmountTotal);
            // Happiness with one chicken, the baseline for the two-chicken figure checked below.
            int happiness = Farm.CurrentOverallHappiness;
            // The wait passes 22 seconds. The first HatchButton click hatches the chick and the
            // second welcomes it, as in HatchAnEgg.
            TestGame.Run("wait 2", "click HatchButton", "wait 2", "click HatchButton");

            Assert.Empty(Engine.Exceptions);
            Assert.Equal(2, Chickens.ChickenAmountTotal);
            Assert.Equal(2, AIManager.allAIInScene.Count);
            // The new chick is the last assigned chicken. Its name must come from the pool copied
            // before the hatch and must have been taken out of that pool.
            Chicken chick = Chickens.Chickens.Last(c => c.isAssigned);
            Assert.Contains(chick.Name, names);
            Assert.DoesNotContain(chick.Name, Chickens.AvaliableNames);
            // The AI added for the chick is the last one in the scene and is bound to that
            // chicken.
            Assert.Equal(chick, AIManager.allAIInScene.Last().ThisChicken);
            Assert.Equal(0, Chickens.currentIncubatingEggs);
            // unhappiness: floor(2 x 1.45) for the flock and 1 a normal chicken, so 2 less than with one chicken
            Assert.Equal(happiness - 2, Farm.CurrentOverallHappiness);
            Assert.Equal("2", Text("UIHandler.ChickensUI"));
        }

        [Fact]
        public void AnEggIsRefusedForEachNeedTheFarmDoesNotMeet()
        {
            TestGame.NewGame();
            // The buy is called straight on the UI handler with no incubator open. It reports No
            // Incubator even though $25 would also be too little, so the incubator check comes
            // before the cash check.
            Assert.Equal("No Incubator", Refused("call UIHandler.BuyEgg"));
            // $25 against the $38 egg.
            Assert.Equal("Not Enough Cash", Refused(TapIncubator, "click EggShopButton", "click EggBuyButton"));
            Afford(100000);
            // One egg fills the incubator, so a second buy is refused even with ample cash.
            TestGame.Run("click EggBuyButton");
            Assert.Equal("Incubator Full", Refused("click EggBuyButton"));
            // 23 seconds covers the 22-second hatch. The two clicks hatch and welcome, making two
            // chickens; the two HatchAnEgg calls then make four.
            TestGame.Run("wait 23", "click HatchButton", "wait 2", "click HatchButton");
            HatchAnEgg();
            HatchAnEgg();

            // four chickens fill the coop (4 space), the feeder (4 food) and the trough (4 water); the checks go in that order
            Assert.Equal("Not Enough Space", Refused(TapIncubator, "click EggShopButton", "click EggBuyButton"));
            // Each new building meets one need, so the next refusal names the need checked after
            // it.
            Place("Farm", "Coop", "595 756");
            Assert.Equal("Not Enough Food", Refused(TapIncubator, "click EggShopButton", "click EggBuyButton"));
            Place("Farm", "Feeder", "1325 756");
            Assert.Equal("Not Enough Water", Refused(TapIncubator, "click EggShopButton", "click EggBuyButton"));
            // None of the refused buys added a chicken: there are still four, as before them.
            Assert.Equal(4, Chickens.ChickenAmountTotal);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RareAndGoldenEggsOpenWithTheFarmLevelAndRareOnesRollTheirChicken()
        {
            TestGame.NewGame();
            Afford(100000);
            TestGame.Run(TapIncubator, "click EggShopButton", "click RareEggButton");
            // At farm level 0, clicking the rare egg leaves the normal egg selected, and calling
            // the rare buy directly is refused as locked.
            Assert.Equal(Chicken.ChickenRarity.Normal, Farm.uiHandler.selectedEgg.EggRarity);
            Assert.Equal("Rare Eggs Locked", Refused("call ChickenHandler.BuyRareEgg"));

            // The raise takes $2,500 of the 100000 and brings the farm to level 1. Rare eggs open
            // there; golden eggs stay locked, both in the selection and in a direct call.
            TestGame.Run("click FarmInfoButton", "click UpgradeFarmButton", "click FarmInfoCloseButton", TapIncubator, "click EggShopButton",
                "click GoldenEggButton");
            Assert.Equal(Chicken.ChickenRarity.Normal, Farm.uiHandler.selectedEgg.EggRarity);
            Assert.Equal("Golden Eggs Locked", Refused("call ChickenHandler.BuyGoldenEgg"));
            TestGame.Run("click RareEggButton");
            Assert.Equal(Chicken.ChickenRarity.Rare, Farm.uiHandler.selectedEgg.EggRarity);
            Assert.Equal("$275", Text("UIHandler.RareEggCostUI"));
            // a rare egg needs a farm happiness of 5
            Assert.Equal("Not Happy Enough", Refused("click EggBuyButton"));

            // The pool's 8 happiness passes the rare egg's requirement of 5, so the same buy now
            // goes through.
            Place("Water", "Pool", "1500 800");   // +8 happiness, open from level 1, outside the level 0 farm
            TestGame.Run(TapIncubator, "click EggShopButton", "click EggBuyButton");
            Assert.Equal(1, Chickens.currentIncubatingRareEggs);
            // The wait runs past the rare egg's hatch before the chick is hatched and welcomed.
            TestGame.Run("wait 61", "click HatchButton", "wait 2", "click HatchButton");

            // Single also proves there is exactly one rare chicken. Its rolled food and water
            // needs, egg quality and happiness effect must fall within these ranges whatever the
            // roll.
            Chicken rare = Chickens.Chickens.Single(c => c.isAssigned && c.Rarity == Chicken.ChickenRarity.Rare);
            Assert.InRange(rare.FoodNeeded, 1, 3);
            Assert.InRange(rare.WaterNeeded, 1, 3);
            Assert.InRange(rare.EggQuality, 0.4f, 0.6f);
            Assert.InRange(rare.HappinessAffector, -1, 1);
            Assert.Equal(1, Chickens.ChickenAmountRare);
            Assert.Equal("A Rare Chicken!", Text("AlertManager.AlertNameUI"));
            Assert.Empty(Engine.Exceptions);
        }

        #endregion

        #region Farm level

        [Fact]
        public void RaisingTheFarmLevelPaysItsCostGrowsTheFarmAndOpensWhatWaitsOnIt()
        {
            TestGame.NewGame();
            TestGame.Run("click FarmInfoButton");
            // Level 0's raise costs $2,500, which the starting $25 cannot pay.
            Assert.Equal("$2,500", Text("UIHandler.BoundsCostUI"));
            Assert.Equal("Not Enough Cash", Refused("click UpgradeFarmButton"));
            // $3,000 leaves $500 after the raise, as checked below.
            Afford(3000);
            // a statue beyond the level 0 farm (20 wide) is not placed
            TestGame.Run("click FarmInfoCloseButton");
            Place("Fun", "Statue", "1500 800");
            // Four buildings are the tutorial's coop, feeder, trough and incubator, so the statue
            // was not added.
            Assert.Equal(4, Farm.inScene.Count);
            // The statue still held in construction is cancelled and the shop closed before the
            // farm info panel is opened for the raise.
            TestGame.Run("click CancelBuildButton", "click ShopCloseButton", "click FarmInfoButton", "click UpgradeFarmButton");

            Assert.Equal(1, FarmBoundsHandler.instance.CurrentFarmLevel);
            Assert.Equal(500, Farm.CurrentCash);
            // Level 1's bounds are 28 across, against 20 at level 0.
            Assert.Equal(new Vector3(28, 50, 28), FarmBounds.farmBoudns.size);
            Assert.Equal("$10,000", Text("UIHandler.BoundsCostUI"));
            Assert.Equal("Level 1 Farm!", Text("UIHandler.FarmLevelUI"));
            Assert.Equal("Farm Upgraded!", Text("AlertManager.AlertNameUI"));
            // the pool and park open; the arcade waits for level 2
            Assert.True(Farm.BaseBuildings[8].Unlocked && Farm.BaseBuildings[9].Unlocked);
            Assert.False(Farm.BaseBuildings[10].Unlocked);
            // tier 1's open missions are under way
            Assert.True(Missions.Tiers[1].Unlocked);
            // Mission 9 is not among these. The next missions test shows it joins once mission 2
            // has been turned in.
            Assert.Equal(new[] { 6, 7, 8, 10 }, Missions.Tiers[1].InProgressMissionIDs);
            Assert.False(Missions.Tiers[2].Unlocked);

            TestGame.Run("click FarmInfoCloseButton", "click AlertAcceptButton");
            // The same screen point now lies inside the grown farm, so the statue goes in as a
            // fifth building.
            Place("Fun", "Statue", "1500 800");
            Assert.Equal(5, Farm.inScene.Count);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheFarmGrowsLevelByLevelToItsTopAndNoFurther()
        {
            TestGame.NewGame();
            // Exactly the sum of the three raises, $2,500, $10,000 and $40,000, so each one must
            // be paid in turn.
            Afford(2500 + 10000 + 40000);
            // Three clicks with the panel open raise the farm from level 0 to level 3.
            TestGame.Run("click FarmInfoButton", "click UpgradeFarmButton", "click UpgradeFarmButton", "click UpgradeFarmButton");
            Assert.Equal(3, FarmBoundsHandler.instance.CurrentFarmLevel);

            // at the top: no further raise, nothing paid
            Afford(100000);
            // At the top level the raise charges nothing. Closing and reopening the panel
            // refreshes its cost line, which then reads Hurray! in place of a price.
            TestGame.Run("click UpgradeFarmButton", "click FarmInfoCloseButton", "click FarmInfoButton");
            Assert.Equal(3, FarmBoundsHandler.instance.CurrentFarmLevel);
            Assert.Equal(100000, Farm.CurrentCash);
            Assert.Equal("Hurray!", Text("UIHandler.BoundsCostUI"));
            Assert.Empty(Engine.Exceptions);
        }

        #endregion

        #region Missions

        [Fact]
        public void AReadyMissionIsTurnedInForItsRewardAndOpensTheNextOne()
        {
            TestGame.NewGame();
            TestGame.Run("click MissionsButton");
            // The tutorial's hatch already meets mission 0, so it is ready at once. Mission 1
            // stands at 1 of 2 and shows no complete button.
            Assert.True(Missions.AllMissions[0].Ready);
            Assert.Equal("1/1", Missions.AllMissionUIs[0].progressUI.text);
            Assert.Equal("1/2", Missions.AllMissionUIs[1].progressUI.text);
            Assert.False(Missions.AllMissionUIs[1].completeButton.activeSelf);

            TestGame.Run("click Mission 0: Hatch your first chicken/CompleteButton");
            // The $100 reward lifts the starting $25 to $125.
            Assert.Equal(125, Farm.CurrentCash);
            Assert.Equal("We're giving you a $100 reward!", Text("MissionsHandler.RewardRewardText"));
            // One of the 20 missions is done.
            Assert.Equal("1/20", Text("MissionsHandler.OverallProgressText"));
            Assert.Equal(new[] { 0 }, Missions.Tiers[0].CompletedMissionIDs);
            // "Have 5 chickens" waited on it
            Assert.True(Missions.AllMissions[3].Unlocked);
            Assert.Contains(3, Missions.Tiers[0].InProgressMissionIDs);
            Assert.Contains(Missions.AllMissionUIs[3], Missions.InProgressMissionUIs);

            TestGame.Run("click RewardOkButton", "click CompletedTab");
            // The completed tab lists only mission 0's panel.
            Assert.Equal(new[] { Missions.AllMissionUIs[0] }, Missions.CompletedMissionUIs);
            TestGame.Run("click Tier1Button");
            // At farm level 0, tier 1 stays locked and its text names the level it needs.
            Assert.Equal("Requires Farm Level 1", Text("MissionsHandler.LockedTierReqText"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MissionsFollowTheFarmAndABuildingRewardUnlocksItInTheShop()
        {
            TestGame.NewGame();
            Afford(100000);
            // Mission 0 is turned in first, adding its $100.
            TestGame.Run("click MissionsButton", "click Mission 0: Hatch your first chicken/CompleteButton", "click RewardOkButton",
                "click MissionsCloseButton");
            // With two coops, two feeders and two troughs, the farm has 8 space, 8 food and 8
            // water, enough for the five chickens hatched next.
            Place("Farm", "Coop", "595 756");
            Place("Farm", "Feeder", "1325 756");
            Place("Water", "Water Trough", "595 324");
            // Four hatches on top of the tutorial's chicken make five.
            for (int i = 0; i < 4; i++)
                HatchAnEgg();
            TestGame.Run("wait 2");
            Assert.True(Missions.AllMissions[1].Ready);   // Build 2 coops
            Assert.Equal(5, Missions.AllMissions[3].Requirements.CurrentProgress);
            Assert.True(Missions.AllMissions[3].Ready);
            // The chess table stays locked in the shop until the mission that rewards it is turned
            // in.
            Assert.False(Farm.BaseBuildings[11].Unlocked);

            TestGame.Run("click MissionsButton", "click Mission 3: Have 5 chickens/CompleteButton");
            Assert.True(Farm.BaseBuildings[11].Unlocked);
            Assert.Equal("You Unlocked the Chess Table! Find it in the Fun Section of the Cheeky Shop!", Text("MissionsHandler.RewardRewardText"));
            // Its buy button in the Fun section now works and shows the chess table's name in the
            // item panel.
            TestGame.Run("click RewardOkButton", "click MissionsCloseButton", "click ShopButton", "click FunSectionButton", "click Chess Table Buy Button");
            Assert.Equal("Chess Table", Text("UIHandler.ShopPanelVariables.ItemNameUI"));

            // "Sell 500 eggs" (tier 1) opens with "Sell 50 eggs" and is under way once the farm reaches level 1
            Farm.TotalEggsSold = 50;   // as sold eggs would count
            // Mission 2 is turned in before the farm is raised. At level 1, mission 9 is therefore
            // under way alongside 6, 7, 8 and 10, unlike in the farm level test.
            TestGame.Run("click ShopCloseButton", "wait 2", "click MissionsButton", "click Mission 2: Sell 50 eggs/CompleteButton",
                "click RewardOkButton", "click MissionsCloseButton", "click FarmInfoButton", "click UpgradeFarmButton");
            Assert.Equal(new[] { 6, 7, 8, 9, 10 }, Missions.Tiers[1].InProgressMissionIDs);
            Assert.Empty(Engine.Exceptions);
        }

        #endregion

        #region Alerts

        [Fact]
        public void RunningOutOfFoodRaisesItsAlertAndTheAlertsCanBePagedAndDismissed()
        {
            TestGame.NewGame();
            Afford(1000);
            HatchAnEgg();
            HatchAnEgg();
            // With three chickens the feeder's 4 food still suffices, so AllPotentialAlerts[0] is
            // not raised. The checks below show it to be No Food!.
            Assert.DoesNotContain(Alerts.AllPotentialAlerts[0], Alerts.CurrentAlerts);
            HatchAnEgg();   // four chickens eat the feeder's 4 food, drink the trough's 4 water

            Assert.Equal(new[] { "Unhappy Chickens", "No Food!", "No Water!" }, Alerts.ImportantAlerts.Select(a => a.AlertName));
            // The HUD counts all three important alerts.
            Assert.Equal("3", Text("AlertManager.ImportantAlertAmountUI"));
            // AlertAcceptButton closes the open popup. ImportantAlertsButton then reopens it at
            // the first alert in the list.
            TestGame.Run("click AlertAcceptButton", "click ImportantAlertsButton");
            Assert.Equal("Unhappy Chickens", Text("AlertManager.AlertNameUI"));
            // Previous is hidden on the first page and Next on the last, so paging cannot run past
            // either end.
            Assert.False(Alerts.AlertPopupPrevButton.activeSelf);
            TestGame.Run("click AlertNextButton");
            Assert.Equal("No Food!", Text("AlertManager.AlertNameUI"));
            TestGame.Run("click AlertNextButton");
            Assert.Equal("No Water!", Text("AlertManager.AlertNameUI"));
            Assert.False(Alerts.AlertPopupNextButton.activeSelf);
            TestGame.Run("click AlertPrevButton");
            Assert.Equal("No Food!", Text("AlertManager.AlertNameUI"));
            TestGame.Run("click AlertAcceptButton");
            // Accepting closes the popup, but the alert stays in the list.
            Assert.False(Alerts.AlertPopup.gameObject.activeSelf);
            // dismissed, it stays until the farm has food again
            Assert.Contains(Alerts.AllPotentialAlerts[0], Alerts.ImportantAlerts);

            // A second feeder on a free spot brings back food. No Food! leaves the list and the
            // other two keep their order.
            Place("Farm", "Feeder", "595 756");
            Assert.Equal(new[] { "Unhappy Chickens", "No Water!" }, Alerts.ImportantAlerts.Select(a => a.AlertName));
            Assert.Equal("2", Text("AlertManager.ImportantAlertAmountUI"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ATipWaitsInItsListUntilReadAndComesOnlyOnce()
        {
            // none during the tutorial
            TestGame.NewGame(false);
            // In the tutorial, $5,000 of cash raises no alert of any kind.
            Afford(5000);
            TestGame.Run("wait 1");
            Assert.Empty(Alerts.CurrentAlerts);

            TestGame.NewGame();
            Afford(5000);   // Cash to Spare: a tip at $5,000, not shown by itself
            TestGame.Run("wait 1");
            // After a second the tip is the single entry in the tips list, and no popup has
            // opened.
            Assert.Equal("Cash to Spare", Alerts.TipsAlerts.Single().AlertName);
            Assert.False(Alerts.AlertPopup.gameObject.activeSelf);
            TestGame.Run("click TipsAlertsButton");
            Assert.Equal("Cash to Spare", Text("AlertManager.AlertNameUI"));
            // Reading and accepting the tip empties the list and hides its side button.
            TestGame.Run("click AlertAcceptButton");
            Assert.Empty(Alerts.TipsAlerts);
            Assert.False(Alerts.TipsAlertSideUI.activeSelf);
            // Cash drops below the mark and then rises past it again, yet the tip is not raised a
            // second time.
            Afford(100);
            TestGame.Run("wait 1");
            Afford(6000);
            TestGame.Run("wait 1");
            Assert.Empty(Alerts.TipsAlerts);
            Assert.Empty(Engine.Exceptions);
        }

        #endregion

        #region Camera

        static Transform Holder => Farm.CameraHolder;
        /// <summary>
        /// The virtual camera's orthographic size; a smaller value shows less of the farm.
        /// </summary>
        static float Zoom => Farm.MainVirtualCamera.m_Lens.OrthographicSize;

        // The right mouse button held while Mouse X moves (no play command holds it)
        static void RightDrag(float mouseX)
        {
            // The pointer goes to screen centre, and both mouse buttons are held down for one
            // frame with the Mouse X axis set.
            Engine.SetMousePosition(new Vector3(960, 540, 0));
            Engine.SetMouseButton(0, true);
            Engine.SetMouseButton(1, true);
            Engine.SetAxis("Mouse X", mouseX);
            Engine.Frame();
            // Release on a second frame with the axis back at 0, so no turn carries over into
            // later frames.
            Engine.SetMouseButton(0, false);
            Engine.SetMouseButton(1, false);
            Engine.SetAxis("Mouse X", 0);
            Engine.Frame();
        }

        [Fact]
        public void TheCameraPansZoomsAndRotatesWithinItsBounds()
        {
            TestGame.NewGame();
            Vector3 start = Holder.position;
            TestGame.Run("drag 960 540 700 540");
            // A leftward drag moves the holder towards +x and -z.
            Assert.True(Holder.position.x > start.x + 1 && Holder.position.z < start.z - 1);   // the view moves with the drag
            // Ten long drags push past the edge. The holder stops at (22, 0, -22) and goes no
            // further.
            for (int i = 0; i < 10; i++)
                TestGame.Run("drag 960 540 100 540");
            Assert.Equal(new Vector3(22, 0, -22), Holder.position);

            // From the starting size of 10, seen in the tutorial test, a scroll of 0.2 brings both
            // the virtual camera and the main camera to 7.
            TestGame.Run("scroll 0.2");
            Assert.Equal(7, Zoom, 3);
            Assert.Equal(7, Farm.MainCamera.orthographicSize, 3);
            // Large scrolls clamp the size at 5 on the near side and at 20 on the far side.
            TestGame.Run("scroll 5");
            Assert.Equal(5, Zoom);
            TestGame.Run("scroll -5");
            Assert.Equal(20, Zoom);

            RightDrag(5);   // 3 degrees a unit of Mouse X
            // From the starting 45 degrees, 5 x 3 = 15 degrees more gives 60.
            Assert.Equal(60, Holder.eulerAngles.y, 2);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheCameraStaysPutUntilTheTutorialUnlocksIt()
        {
            TestGame.NewGame(false);
            // One tutorial step in, the drag, the scroll and the right-drag all leave position
            // zero, size 10 and the 45-degree turn unchanged.
            TestGame.Run("click TutorialContinueButton", "drag 960 540 500 540", "scroll 0.5");
            RightDrag(5);
            Assert.Equal(Vector3.zero, Holder.position);
            Assert.Equal(10, Zoom);
            Assert.Equal(45, Holder.eulerAngles.y, 2);
            Assert.Empty(Engine.Exceptions);
        }

        #endregion

        #region Options

        /// <summary>
        /// Finds a slider by object name so a test can set its value directly.
        /// </summary>
        static Slider SliderNamed(string name) => Commands.Find(name).GetComponent<Slider>();

        [Fact]
        public void OptionsAreKeptInPlayerPrefsAcrossARestart()
        {
            TestGame.NewGame();
            TestGame.Run("click OptionsButton");
            Assert.True(Farm.ShadowToggle.isOn);   // a new player's shadows are on
            // Shadows go off and hatch skip and delete skip go on, each through its own toggle.
            TestGame.Run("click ShadowToggle", "click HatchSkipToggle", "click DeleteSkipToggle");
            // the sliders dragged as a user would: their onValueChanged runs
            SliderNamed("UIVolumeSlider").value = 0.25f;
            SliderNamed("SoundEffectSlider").value = 0.5f;
            SliderNamed("MusicSlider").value = 0.75f;
            // Turning shadows off sets the shadow distance to 0, and the audio values follow the
            // sliders at once.
            Assert.Equal(0, QualitySettings.shadowDistance);
            Assert.True(Farm.SkipHatchAnims && Farm.SkipDeleteMessages);
            Assert.Equal(0.75f, AudioManager.instance.MusicAudioSource.volume);
            Assert.Equal((0.25f, 0.5f), (AudioManager.instance.UISoundVolume, AudioManager.instance.SpacialSoundVolume));
            // Save and exit ends in a quit request to the engine.
            TestGame.Run("click SaveAndExitButton");
            Assert.True(Engine.QuitRequested);

            // The restart lands on the main menu, whose own options controls show the kept shadow
            // and volume values.
            TestGame.Restart();
            TestGame.Run("click OptionsButton");
            MainMenuController menu = Object.FindObjectOfType<MainMenuController>();
            Assert.False(menu.ShadowToggle.isOn);
            Assert.Equal((0.25f, 0.5f, 0.75f), (menu.UISlider.value, menu.SoundEffectSlider.value, menu.MusicSlider.value));
            Assert.Equal(0.75f, menu.MusicAudioSource.volume);
            // Music is changed on the menu and must carry over into the farm.
            SliderNamed("MusicSlider").value = 0.3f;

            TestGame.Run("click CloseOptionsButton", "click ContinueButton", "wait 1");
            // Entering the farm applies the kept skip options straight away, and the farm's
            // options panel shows the kept values, including the music level set on the menu.
            Assert.True(Farm.SkipHatchAnims && Farm.SkipDeleteMessages);
            TestGame.Run("click OptionsButton");
            Assert.False(Farm.ShadowToggle.isOn);
            Assert.True(Farm.HatchSkipToggle.isOn && Farm.DeletionSkipToggle.isOn);
            Assert.Equal((0.25f, 0.5f, 0.3f), (AudioManager.instance.UISlider.value, AudioManager.instance.SoundEffectSlider.value,
                AudioManager.instance.MusicSlider.value));
            Assert.Equal(0.3f, AudioManager.instance.MusicVolume);

            // started straight on the farm, its options apply the kept shadows off themselves
            TestGame.Restart("Farm");
            TestGame.Run("click OptionsButton");
            // Shadow distance is 0 again without the toggle being touched.
            Assert.Equal(0, QualitySettings.shadowDistance);
            Assert.Empty(Engine.Exceptions);

            // a given sound plays on one idle performer, not on all of them
            AudioManager.instance.PlayAudioPerformer(Farm.transform, AudioManager.AudioPerformerType.Building, AudioManager.instance.BuildingSounds[0]);
            // Single: after one call, exactly one building performer is in use.
            Assert.Single(AudioManager.instance.BuildingPerformers, p => p.InUse);
        }

        [Fact]
        public void HatchSkipAndDeleteSkipLeaveOutTheirSteps()
        {
            TestGame.NewGame();
            Afford(1000);
            TestGame.Run("click OptionsButton", "click HatchSkipToggle", "click DeleteSkipToggle", "click OptionsCloseButton");
            // 23 seconds after the buy the egg is ready. With hatch skip on, a tap on the
            // incubator hatches it outright.
            TestGame.Run(TapIncubator, "click EggShopButton", "click EggBuyButton", "wait 23", TapIncubator);
            Assert.Equal(2, Chickens.ChickenAmountTotal);   // hatched on the tap, no hatch view
            Assert.False(Farm.usingTargetCam);

            TestGame.Run("click RingCloseButton");
            Place("Fun", "Statue", "595 756");
            long cash = Farm.CurrentCash;
            // With delete skip on, a single Delete on the tapped statue removes it without a
            // confirmation.
            TestGame.Run("click ConstructionModeButton", "tap 595 756", "click DeleteButton");
            Assert.Equal(4, Farm.inScene.Count);   // deleted without asking again
            // Half the statue's $150 comes back: 75.
            Assert.Equal(cash + 75, Farm.CurrentCash);
            Assert.Empty(Engine.Exceptions);
        }

        #endregion

        #region Info panels

        [Fact]
        public void TheFarmInfoChickenMenuAndMissionsPanelsShowTheFarmAsItIs()
        {
            TestGame.NewGame();
            int happiness = Farm.CurrentOverallHappiness;
            TestGame.Run("wait 160");   // afternoon, and rain: the weather changes the farm's happiness
            Assert.NotEqual(happiness, Farm.CurrentOverallHappiness);
            TestGame.Run("click FarmInfoButton");
            Assert.Equal("Level 0 Farm!", Text("UIHandler.FarmLevelUI"));
            // One chicken after the tutorial.
            Assert.Equal("1", Text("UIHandler.FarmChickenAmountUI"));
            // Each field is checked against the live value it displays.
            Assert.Equal(Farm.CurrentOverallHappiness.ToString(), Text("UIHandler.FarmHappinessUI"));
            Assert.Equal(Farm.CurrentGlobalHappinessBuff.ToString(), Text("UIHandler.FarmWeatherHappUI"));
            Assert.Equal(Chickens.CurrentEggLaySpeed + "s", Text("UIHandler.FarmEggLaySpeedUI"));
            Assert.Equal("$2,500", Text("UIHandler.BoundsCostUI"));

            Chicken hen = Chickens.Chickens[0];
            TestGame.Run("click ChickenMenuButton");
            // Opening the chicken menu closes farm info.
            Assert.False(Farm.uiHandler.FarmInfoPanelOpen);
            Assert.Equal("1", Text("ChickenMenu.ChickenAmountText"));
            // The list item reads the chicken's name and its rarity.
            Assert.Equal(hen.Name + " - Normal", Commands.Find("ChickenList/ChickenItem(Clone)").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            TestGame.Run("click ChickenList/ChickenItem(Clone)");
            Assert.Equal(hen.Name, Text("ChickenMenu.SelectedNameText"));
            // A normal chicken needs 1 food and 1 water and costs 1 happiness, the per-chicken 1
            // used in the first egg test.
            Assert.StartsWith("Normal Chook\nFood: 1  Water: 1\nHappiness: -1", Text("ChickenMenu.SelectedInfoText"));

            TestGame.Run("click MissionsButton");
            Assert.Equal("0/20", Text("MissionsHandler.OverallProgressText"));
            // The IDs are sorted so the check does not depend on panel order.
            Assert.Equal(new[] { 0, 1, 2, 5 }, Missions.InProgressMissionUIs.Select(m => m.AssignedMissionID).OrderBy(i => i));
            Assert.True(Missions.AllMissionUIs[0].completeButton.activeSelf);
            // No eggs have been sold, so mission 2 reads 0 of 50.
            Assert.Equal("0/50", Missions.AllMissionUIs[2].progressUI.text);
            Assert.Empty(Engine.Exceptions);
        }

        #endregion
    }
}
