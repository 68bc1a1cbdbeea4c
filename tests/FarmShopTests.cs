/*
 * Drives the building side of the farm through play commands and checks cash, building counts,
 * building stats and the UI they update. Tests reach the construction handler and the info ring
 * through the shorthands at the top, and read the alert popup's title to learn why an action was
 * refused. DragTo moves a building that is being placed or edited by grabbing its top on screen;
 * the placing and moving tests use it before pressing a place button. Where a test needs more than
 * the starting $25, it writes cash into Farm.CurrentCash directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    // The farm's shop, buying and placing, moving and rotating, deleting, selecting, upgrading,
    // draining and refilling, laying and selling eggs. Each starts from a new game with the tutorial played
    // (coop, feeder, water trough, incubator, 1 chicken, $25) and is driven by play's commands.
    public class FarmShopTests
    {
        static ConstructionHandler Construction => ConstructionHandler.instance;
        static InfoRingHandler Ring => Farm.InfoRing;
        /// <summary>
        /// The alert popup's current title, read after an action is refused.
        /// </summary>
        static string Alert => Alerts.AlertNameUI.text;

        // Drags a building being placed or edited by its top so that it stands on that ground point
        static void DragTo(BuildingInScene b, Vector3 ground) => TestGame.Run("drag " + At(Top(b)) + " " + At(ground), "wait 0.5");

        #region shop, buying and placing

        [Fact]
        public void ShopOpensBrowsesACategoryAndABuildingPageThenCloses()
        {
            TestGame.NewGame();
            ShopPanelVars shop = Farm.uiHandler.ShopPanelVariables;

            TestGame.Run("click ShopButton", "click ShopTitle", "click FunSectionButton");
            Assert.True(Farm.uiHandler.ShopPanelOpen);
            Assert.Equal(ShopPanelVars.ShopPanelType.Fun, shop.CurrentShopPanel.type);
            Assert.Equal("> Fun", shop.currentPanelText.text);
            Assert.Contains(shop.funPanel.items, i => i.buildingName.text == "Statue" && i.buildingCost.text == "$150");

            // The info button under a buy button opens that building's page instead of buying it.
            TestGame.Run("click Statue Buy Button/InfoButton");
            Assert.Equal(ShopPanelVars.ShopPanelType.Item, shop.CurrentShopPanel.type);
            Assert.Equal("Statue", shop.ItemNameUI.text);
            Assert.Equal("$150", shop.ItemCostUI.text);
            // The statue gives 3 happiness and no food, so only the happiness row is shown.
            Assert.True(shop.ItemGiveHappyHolderUI.gameObject.activeSelf);
            Assert.Equal("3", shop.ItemGiveHappyAmountUI.text);
            Assert.False(shop.ItemGiveFoodHolderUI.gameObject.activeSelf);
            // the title and close button, still growing in as the page opened, are shown in full
            TestGame.Run("wait 1");
            Assert.Equal(Vector3.one, shop.ShopCloseButtonTransform.localScale);
            Assert.Equal(Vector3.one, shop.ShopTitleTransform.localScale);

            TestGame.Run("click ShopCloseButton");
            Assert.False(Farm.uiHandler.ShopPanelOpen);
            // Closing the shop also leaves construction mode off.
            Assert.False(Construction.InConstructionMode);
        }

        [Fact]
        public void BuyingAndPlacingAStatuePaysItsCostAndRaisesHappiness()
        {
            TestGame.NewGame();
            Farm.CurrentCash = 1000; // cash to afford it, as sold eggs would give
            int happiness = Farm.CurrentOverallHappiness;
            Assert.Equal(happiness.ToString(), Farm.uiHandler.HappinessValue.text); // the HUD (0 after the tutorial)

            // After a second's wait, Place builds the statue with no drag.
            TestGame.Run("click ShopButton", "click FunSectionButton", "click Statue Buy Button", "wait 1", "click PlaceButton");

            Assert.False(Construction.IsConstructing);
            Assert.Equal(850, Farm.CurrentCash);
            Assert.Equal(5, Farm.inScene.Count);
            // As the fifth building on the farm, the statue takes ID 4, and base building 4 counts
            // it.
            Assert.Equal(4, Placed("Statue").thisBuilding.ID);
            Assert.Equal(1, Farm.BaseBuildings[4].Amount);
            Assert.Equal(225, Farm.BaseBuildings[4].CurrCost); // BaseCost x 1.5 x Amount
            Assert.Equal("$225", Farm.uiHandler.ShopPanelVariables.ItemCostUI.text);
            // The statue adds 3 happiness, and the HUD shows the positive total with a plus sign.
            Assert.Equal(happiness + 3, Farm.CurrentOverallHappiness);
            Assert.Equal("+" + (happiness + 3), Farm.uiHandler.HappinessValue.text);
        }

        [Fact]
        public void BuyingIsRefusedWithoutTheCash()
        {
            TestGame.NewGame();

            TestGame.Run("click ShopButton", "click FunSectionButton", "click Statue Buy Button");
            // $25 is short of the statue's $150, so no construction starts.
            Assert.Equal("Not Enough Cash", Alert);
            Assert.False(Construction.IsConstructing);

            // the building page's own buy button
            TestGame.Run("click AlertAcceptButton", "click Statue Buy Button/InfoButton", "click ItemBuyButton");
            Assert.Equal("Not Enough Cash", Alert);
            Assert.False(Construction.IsConstructing);
            // Neither refusal took any cash.
            Assert.Equal(25, Farm.CurrentCash);
        }

        [Fact]
        public void PlacingIsRefusedOnAnotherBuildingAndOffTheFarm()
        {
            TestGame.NewGame();
            Farm.CurrentCash = 1000; // cash to afford two coops
            BuildingInScene coop = Placed("Coop");
            // Space before the second coop, to check that it adds 4.
            int space = Farm.AvaliableSpace;

            // onto the coop: refused; dropped, nothing paid
            TestGame.Run("click ShopButton", "click FarmSectionButton", "click Coop Buy Button");
            // The coop being placed, kept so the test can later check that it is dropped.
            BuildingInScene second = Construction.CurrentBuildingInScene;
            DragTo(second, coop.transform.position);
            TestGame.Run("click PlaceButton");
            // Dropped on the first coop's centre, Place leaves the new coop still in construction.
            Assert.True(Construction.IsConstructing);
            // nor by the clone button
            TestGame.Run("call ConstructionHandler.CloneBuilding");
            // The clone attempt does not add the held coop to the farm either.
            Assert.DoesNotContain(second, Farm.inScene);
            TestGame.Run("click CancelBuildButton");
            Assert.False(Construction.IsConstructing);
            // Unity's == reports a destroyed object as null, so cancelling destroyed the held coop
            // and charged nothing.
            Assert.True(second == null);
            Assert.Equal(1000, Farm.CurrentCash);

            // just off the farm (level 0: 20 x 20 around the centre): refused; back on a free spot: placed
            TestGame.Run("click Coop Buy Button");
            second = Construction.CurrentBuildingInScene;
            // z = -10.6 lies past the farm's edge at -10, half of 20.
            DragTo(second, new Vector3(0, 0, -10.6f));
            TestGame.Run("click PlaceButton");
            Assert.False(Construction.IsOnFarm);
            Assert.True(Construction.IsConstructing);
            DragTo(second, new Vector3(0, 0, 5));
            TestGame.Run("click PlaceButton");
            Assert.False(Construction.IsConstructing);
            Assert.Contains(second, Farm.inScene);
            // 1000 - 150 = 850.
            Assert.Equal(850, Farm.CurrentCash); // the second coop: 100 x 1.5 x 1
            // The price of the next coop: 100 x 1.5 x 2 = 300.
            Assert.Equal(300, Farm.BaseBuildings[0].CurrCost);
            Assert.Equal(space + 4, Farm.AvaliableSpace);
        }

        #endregion

        #region moving and rotating

        [Fact]
        public void ConstructionModeMovesAndRotatesABuilding()
        {
            TestGame.NewGame();
            BuildingInScene feeder = Placed("Feeder");

            TestGame.Run("click ConstructionModeButton");
            // In construction mode, a tap picks the building up for editing.
            TestGame.Run(Tap(feeder));
            Assert.True(Construction.IsConstructing);
            DragTo(feeder, new Vector3(0, 0, 5));
            TestGame.Run("click EditPlaceButton");
            Assert.False(Construction.IsConstructing);
            Assert.InRange(Vector3.Distance(feeder.transform.position, new Vector3(0, 0, 5)), 0f, 0.1f);
            // The building's saved position is updated to where it now stands.
            Assert.Equal(feeder.transform.position, feeder.thisBuilding.buildingPosition.Value());

            // Rotate is held while the pointer turns round the ring: the mouse is held down, then the button
            // pressed (`click` alone lets go at once), over open ground
            TestGame.Run(Tap(feeder));
            Engine.SetMousePosition(OnScreen(new Vector3(-3, 0, -8)));
            Engine.SetMouseButton(0, true);
            TestGame.Run("click EditRotateButton");
            Assert.True(Construction.Rotating);
            // Five frames each move the pointer 2 units along x, from -3 to 7, while the press is
            // held.
            for (int i = 1; i <= 5; i++)
            {
                Engine.SetMousePosition(OnScreen(new Vector3(-3 + i * 2, 0, -8)));
                Engine.Frame();
            }
            Engine.SetMouseButton(0, false);
            TestGame.Run("wait 0.5", "click EditPlaceButton");
            Assert.False(Construction.Rotating);
            // The feeder has turned away from 0 degrees, and its saved rotation matches the
            // transform.
            Assert.NotEqual(0f, feeder.transform.eulerAngles.y, 1);
            Assert.Equal(feeder.transform.eulerAngles.y, feeder.thisBuilding.buildingRotation.y, 3);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AMoveOntoAnotherBuildingIsPutBack()
        {
            TestGame.NewGame();
            BuildingInScene feeder = Placed("Feeder");
            Vector3 start = feeder.transform.position;

            TestGame.Run("click ConstructionModeButton");
            TestGame.Run(Tap(feeder));
            DragTo(feeder, Placed("Coop").transform.position);
            // Dropped on the coop, the spot is marked as not placeable.
            Assert.False(Construction.CanPlace);
            TestGame.Run("click EditPlaceButton");

            // Placing puts the feeder back where it started, both in the scene and in its saved
            // position.
            Assert.Equal(start, feeder.transform.position);
            Assert.Equal(start, feeder.thisBuilding.buildingPosition.Value());
        }

        #endregion

        #region deleting

        [Fact]
        public void DeletingABuildingGivesHalfItsCostBack()
        {
            TestGame.NewGame();
            BuildingInScene incubator = Placed("Incubator");

            TestGame.Run("click ConstructionModeButton");
            TestGame.Run(Tap(incubator));
            TestGame.Run("click DeleteButton");
            Assert.Equal("Delete Building", Alert); // asked once first
            Assert.Equal(4, Farm.inScene.Count);

            // Accepting closes the question, and the second Delete goes through.
            TestGame.Run("click AlertAcceptButton", "click DeleteButton");
            Assert.Equal(3, Farm.inScene.Count);
            Assert.True(incubator == null);
            // The incubator's slot in Farm.Buildings now holds ID -1, and base building 1's count
            // drops to 0.
            Assert.Equal(-1, Farm.Buildings[3].ID);
            Assert.Equal(0, Farm.BaseBuildings[1].Amount);
            Assert.Equal(50, Farm.CurrentCash); // 25 + 50 / 2
            // Deleting also clears the ring's selection.
            Assert.Null(Ring.SelectedBuilding);
        }

        [Fact]
        public void DeletingIsRefusedWhenFoodWaterOrSpaceWouldRunShortOrAnEggIsIncubating()
        {
            TestGame.NewGame();
            Farm.CurrentCash = 100; // cash for an egg
            TestGame.Run(Tap(Placed("Incubator")));
            TestGame.Run("click EggShopButton", "click EggBuyButton");
            // The egg now in the incubator moves its IncEggID away from -1.
            Assert.NotEqual(-1, Placed("Incubator").thisBuilding.IncEggID);

            TestGame.Run("click ConstructionModeButton");
            // The chicken and the egg hold 2 each of space, food and water. Removing the only
            // coop, feeder or trough would leave none for them, and the incubator holds an egg.
            // For each building, the first Delete shows its reason; after accepting, a second
            // Delete is refused again and the farm keeps all four.
            foreach (var (name, alert) in new[] { ("Feeder", "Food Shortage!"), ("Water Trough", "Water Shortage!"), ("Coop", "Space Shortage!"), ("Incubator", "Incubating Egg!") })
            {
                TestGame.Run(Tap(Placed(name)));
                TestGame.Run("click DeleteButton");
                Assert.Equal(alert, Alert);
                TestGame.Run("click AlertAcceptButton", "click DeleteButton");
                Assert.Equal(4, Farm.inScene.Count);
            }
        }

        #endregion

        #region selecting

        [Fact]
        public void TappingABuildingShowsItsStatsOnTheRing()
        {
            TestGame.NewGame();

            TestGame.Run(Tap(Placed("Coop")));
            Assert.True(Ring.ShowingInfoRing);
            Assert.Equal("Coop", Ring.SelectedBuilding.Name);
            // One chicken in 4 space. A coop has no food stats to show.
            Assert.Equal("1/4", Ring.QuickSpaceValue.text);
            Assert.False(Ring.QuickFoodStats.activeSelf);
            // A level 1 coop stores 20 eggs.
            Assert.Equal(Ring.SelectedBuilding.UsedAmountOf(Building.GiveType.EggStorage) + "/20", Ring.RefillStatsText.text);

            TestGame.Run(Tap(Placed("Feeder")));
            Assert.Equal("Feeder", Ring.SelectedBuilding.Name);
            Assert.Equal("4", Ring.QuickFoodValue.text);
            Assert.False(Ring.QuickSpaceStats.activeSelf);
            // The feeder is full at 4 of 4.
            Assert.Equal("4/4", Ring.RefillStatsText.text);

            // open ground away from it: the ring goes
            TestGame.Run(Tap(new Vector3(-1, 0, -8)));
            Assert.False(Ring.ShowingInfoRing);
            Assert.Null(Ring.SelectedBuilding);
        }

        #endregion

        #region upgrading

        [Fact]
        public void UpgradingACoopToItsMaxLevel()
        {
            TestGame.NewGame();
            Building coop = Placed("Coop").thisBuilding;
            InfoPanelInterface panel = Ring.UpgradeInterface;

            TestGame.Run(Tap(Placed("Coop")));
            TestGame.Run("click UpgradeButton", "click UpgradeBuildingButton");
            // $25 cannot pay the $100 first level.
            Assert.Equal("Not Enough Cash", Alert);
            Assert.Equal(1, coop.CurrLevel);
            Assert.Equal("$100", panel.costText.text);
            // The chickens the next level would hold: 6 at level 2. Level 5 reaches the 12 space
            // checked below.
            Assert.Equal("6", panel.maxChickensToText.text);

            Farm.CurrentCash = 1000; // cash for the four levels
            int[] costs = { 100, 150, 300, 450 }; // LevelBaseCost, then x 1.5 x (level - 1)
            // The four costs add up to the 1000 set, so the last upgrade leaves cash at 0. Each
            // pass first accepts the refusal popup left open from the failed try.
            foreach (int cost in costs)
            {
                long cash = Farm.CurrentCash;
                TestGame.Run("click AlertAcceptButton", "click UpgradeBuildingButton");
                Assert.Equal(cash - cost, Farm.CurrentCash);
            }
            Assert.Equal(5, coop.CurrLevel);
            Assert.Equal(12, coop.GiveAmountOf(Building.GiveType.Space));
            Assert.Equal(60, coop.GiveAmountOf(Building.GiveType.EggStorage));
            // 12 space less the one chicken.
            Assert.Equal(11, Farm.AvaliableSpace);
            Assert.Equal(1.1f, Farm.EggWorth, 3); // the max level bonus
            Assert.Equal("Max LVL", panel.costText.text);
            Assert.False(panel.panelButton.gameObject.activeSelf);
            // Counts buildings raised to their top level.
            Assert.Equal(1, Farm.TotalMaxUpgrades);
        }

        [Fact]
        public void AMaxLevelBuildingIsNotUpgradedAgain()
        {
            TestGame.NewGame();
            Building incubator = Placed("Incubator").thisBuilding; // max level 1

            TestGame.Run(Tap(Placed("Incubator")));
            // The incubator is at its top level of 1, so two presses of its level button charge
            // nothing and count no max upgrade.
            TestGame.Run("click EggShopButton", "click IncubatorLevelButton", "click IncubatorLevelButton");

            Assert.Equal(1, incubator.CurrLevel);
            Assert.Equal(25, Farm.CurrentCash);
            Assert.Equal(0, Farm.TotalMaxUpgrades);
            Assert.Equal("MAX", Farm.uiHandler.IncubatorLevelUI.text);
        }

        [Fact]
        public void UpgradingAnIncubatorsSpeed()
        {
            TestGame.NewGame();
            Building incubator = Placed("Incubator").thisBuilding;

            TestGame.Run(Tap(Placed("Incubator")));
            TestGame.Run("click EggShopButton");
            Assert.Equal("1x", Farm.uiHandler.IncubatorSpeedUI.text);
            // $38 is the price of the second normal egg.
            Farm.CurrentCash = 38;
            // Five seconds into the countdown, so part of it has already run when the speed
            // changes.
            TestGame.Run("click EggBuyButton", "wait 5");
            Egg egg = ChickenHandler.instance.IncubatingEggs[incubator.ID];
            float left = egg.HatchCountdown;

            // MultiBaseCost x 2 x the speed-ups so far: the first is free, the next $100, then $200
            Farm.CurrentCash = 100; // cash for the second speed-up
            TestGame.Run("click IncubatorSpeedButton");
            // The first press takes no cash, yet it raises the speed to 1.25x.
            Assert.Equal(1.25f, incubator.Multiplier.Multi);
            // the egg keeps how far along it is: what is left goes 1.25 times as fast
            Assert.InRange(egg.HatchCountdown, left / 1.25f - 0.1f, left / 1.25f);
            Assert.Equal("1.25x", Farm.uiHandler.IncubatorSpeedUI.text);
            Assert.Equal("$100", Farm.uiHandler.IncubatorSpeedUpgradeCostUI.text);
            TestGame.Run("click IncubatorSpeedButton");
            // The second press takes the $100, from 100 down to 0, for 1.5x. The next press would
            // cost $200.
            Assert.Equal(0, Farm.CurrentCash);
            Assert.Equal(1.5f, incubator.Multiplier.Multi);
            Assert.Equal("$200", Farm.uiHandler.IncubatorSpeedUpgradeCostUI.text);
        }

        #endregion

        #region draining, eggs

        [Fact]
        public void AFeederEmptiesMakesTheFarmUnhappyAndRefillsForItsCost()
        {
            TestGame.NewGame();
            BuildingInScene feeder = Placed("Feeder");
            // Unhappiness before the feeder starts to drain.
            int unhappiness = Farm.CurrentUnhappiness;

            TestGame.Run("wait 250");
            // 250 seconds at one unit per 120 seconds uses up 2 of the 4.
            Assert.Equal(2, feeder.thisBuilding.UsedAmountOf(Building.GiveType.Food)); // one unit every 120 s
            TestGame.Run("wait 250");
            // After 500 seconds all 4 are gone.
            Assert.Equal(0, feeder.thisBuilding.UsedAmountOf(Building.GiveType.Food));
            Assert.Equal(2, Farm.EmptyResourceBuildings); // the trough too
            // Each empty resource building adds 5 unhappiness, so the two empty ones make 10.
            Assert.Equal(unhappiness + 10, Farm.CurrentUnhappiness);
            Assert.True(feeder.ResourceAlert.activeSelf);

            // night: the fox prowls the farm, so it is sent off first, as it may stand before the feeder
            TestGame.Run(Tap(GlobalEventManager.instance.foxInScene.transform.position + Vector3.up * 0.5f), "wait 8");
            TestGame.Run(Tap(feeder));
            // The ring shows the empty feeder, and refilling its 4 units costs $4.
            Assert.Equal("0/4", Ring.RefillStatsText.text);
            Assert.Equal("$4", Ring.RefillCostText.text);
            Farm.CurrentCash = 3; // short of the refill
            TestGame.Run("click RefillButton");
            // Short of $4, nothing is refilled.
            Assert.Equal(0, feeder.thisBuilding.UsedAmountOf(Building.GiveType.Food));

            Farm.CurrentCash = 10;
            TestGame.Run("click RefillButton", "wait 0.5");
            // $10 - $4 = $6.
            Assert.Equal(6, Farm.CurrentCash);
            Assert.Equal(4, feeder.thisBuilding.UsedAmountOf(Building.GiveType.Food));
            Assert.Equal("Full", Ring.RefillCostText.text);
            Assert.False(feeder.ResourceAlert.activeSelf);
            Assert.Equal(1, Farm.EmptyResourceBuildings);
            // One empty building is left, so unhappiness stands 5 above the start.
            Assert.Equal(unhappiness + 5, Farm.CurrentUnhappiness);
        }

        [Fact]
        public void ChickensFillTheirCoopWithEggsThatSellForCash()
        {
            TestGame.NewGame();
            Building coop = Placed("Coop").thisBuilding;

            TestGame.Run("wait 60");
            Assert.InRange(coop.UsedAmountOf(Building.GiveType.EggStorage), 4, 8); // one chicken, about 10 s an egg
            TestGame.Run("wait 170"); // up to what it stores
            // Capped at the coop's storage of 20.
            Assert.Equal(20, coop.UsedAmountOf(Building.GiveType.EggStorage));

            TestGame.Run(Tap(Placed("Coop")));
            TestGame.Run("click SellEggsButton");
            Assert.Equal(45, Farm.CurrentCash); // 25 + 20 x EggWorth 1
            Assert.Equal(20, Farm.TotalEggsSold);
            // Selling empties the coop's storage.
            Assert.Equal(0, coop.UsedAmountOf(Building.GiveType.EggStorage));

            // raised to its max level its eggs are worth 1.1, and sell for their rounded worth
            Farm.CurrentCash = 1000;
            // Four upgrades at 100, 150, 300 and 450 spend the whole 1000, so the cash afterwards
            // comes only from sold eggs.
            TestGame.Run("click UpgradeButton", "click UpgradeBuildingButton", "click UpgradeBuildingButton",
                "click UpgradeBuildingButton", "click UpgradeBuildingButton", "click UpgradePanelCloseButton", "wait 100");

            int eggs = coop.UsedAmountOf(Building.GiveType.EggStorage);
            Assert.InRange(eggs, 5, 9);   // the farm has grown unhappy: an egg about every 17 s, worth more than one in all
            long cash = Farm.CurrentCash;
            TestGame.Run("click SellEggsButton");
            // The worth is rounded once on the total. For example, 7 eggs x 1.1 = 7.7, paid as 8.
            Assert.Equal(cash + Mathf.RoundToInt(eggs * 1.1f), Farm.CurrentCash);
            Assert.Equal(20 + eggs, Farm.TotalEggsSold);
        }

        #endregion
    }
}
