using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Issue 8, jobs 1-8: the shop, buying and placing, moving and rotating, deleting, selecting, upgrading,
    // draining and refilling, laying and selling eggs. Each starts from a new game with the tutorial played
    // (coop, feeder, water trough, incubator, 1 chicken, $25) and is driven by play's commands.
    public class FarmShopTests
    {
        static GameController GC => GameController.instance;
        static ConstructionHandler Construction => ConstructionHandler.instance;
        static InfoRingHandler Ring => GameController.instance.InfoRing;
        static string Alert => AlertManager.instance.AlertNameUI.text;

        static BuildingInScene Placed(string name) => GC.inScene.FirstOrDefault(b => b.thisBuilding.Name == name);

        // Where a world point shows on the screen
        static Vector3 OnScreen(Vector3 world)
        {
            Vector3 v = GC.MainCamera.WorldToViewportPoint(world);
            return new Vector3(Mathf.RoundToInt(v.x * Screen.width), Mathf.RoundToInt(v.y * Screen.height), 0);
        }

        static string At(Vector3 world) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", OnScreen(world).x, OnScreen(world).y);

        // A building's top, where a tap reaches it over any chicken in front of it
        static string Top(BuildingInScene b) => At(b.transform.position + Vector3.up * b.GetComponent<BoxCollider>().size.y * 0.9f);

        static void Tap(BuildingInScene b) => TestGame.Run("tap " + Top(b));

        // Drags a building being placed or edited by its top so that it stands on that ground point
        static void DragTo(BuildingInScene b, Vector3 ground) => TestGame.Run("drag " + Top(b) + " " + At(ground), "wait 0.5");

        #region 1-2 shop, buying and placing

        [Fact]
        public void ShopOpensBrowsesACategoryAndABuildingPageThenCloses()
        {
            TestGame.NewGame();
            ShopPanelVars shop = GC.uiHandler.ShopPanelVariables;

            TestGame.Run("click ShopButton", "click ShopTitle", "click FunSectionButton");
            Assert.True(GC.uiHandler.ShopPanelOpen);
            Assert.Equal(ShopPanelVars.ShopPanelType.Fun, shop.CurrentShopPanel.type);
            Assert.Equal("> Fun", shop.currentPanelText.text);
            Assert.Contains(shop.funPanel.items, i => i.buildingName.text == "Statue" && i.buildingCost.text == "$150");

            TestGame.Run("click Statue Buy Button/InfoButton");
            Assert.Equal(ShopPanelVars.ShopPanelType.Item, shop.CurrentShopPanel.type);
            Assert.Equal("Statue", shop.ItemNameUI.text);
            Assert.Equal("$150", shop.ItemCostUI.text);
            Assert.True(shop.ItemGiveHappyHolderUI.gameObject.activeSelf);
            Assert.Equal("3", shop.ItemGiveHappyAmountUI.text);
            Assert.False(shop.ItemGiveFoodHolderUI.gameObject.activeSelf);

            TestGame.Run("click ShopCloseButton");
            Assert.False(GC.uiHandler.ShopPanelOpen);
            Assert.False(Construction.InConstructionMode);
        }

        [Fact]
        public void BuyingAndPlacingAStatuePaysItsCostAndRaisesHappiness()
        {
            TestGame.NewGame();
            GC.CurrentCash = 1000; // cash to afford it, as sold eggs would give
            int happiness = GC.CurrentOverallHappiness;
            Assert.Equal(happiness.ToString(), GC.uiHandler.HappinessValue.text); // the HUD (0 after the tutorial)

            TestGame.Run("click ShopButton", "click FunSectionButton", "click Statue Buy Button", "wait 1", "click PlaceButton");

            Assert.False(Construction.IsConstructing);
            Assert.Equal(850, GC.CurrentCash);
            Assert.Equal(5, GC.inScene.Count);
            Assert.Equal(4, Placed("Statue").thisBuilding.ID);
            Assert.Equal(1, GC.BaseBuildings[4].Amount);
            Assert.Equal(225, GC.BaseBuildings[4].CurrCost); // BaseCost x 1.5 x Amount
            Assert.Equal("$225", GC.uiHandler.ShopPanelVariables.ItemCostUI.text);
            Assert.Equal(happiness + 3, GC.CurrentOverallHappiness);
            Assert.Equal("+" + (happiness + 3), GC.uiHandler.HappinessValue.text);
        }

        [Fact]
        public void BuyingIsRefusedWithoutTheCash()
        {
            TestGame.NewGame();

            TestGame.Run("click ShopButton", "click FunSectionButton", "click Statue Buy Button");
            Assert.Equal("Not Enough Cash", Alert);
            Assert.False(Construction.IsConstructing);

            // the building page's own buy button
            TestGame.Run("click AlertAcceptButton", "click Statue Buy Button/InfoButton", "click ItemBuyButton");
            Assert.Equal("Not Enough Cash", Alert);
            Assert.False(Construction.IsConstructing);
            Assert.Equal(25, GC.CurrentCash);
        }

        [Fact]
        public void PlacingIsRefusedOnAnotherBuildingAndOffTheFarm()
        {
            TestGame.NewGame();
            GC.CurrentCash = 1000; // cash to afford two coops
            BuildingInScene coop = Placed("Coop");
            int space = GC.AvaliableSpace;

            // onto the coop: refused; dropped, nothing paid
            TestGame.Run("click ShopButton", "click FarmSectionButton", "click Coop Buy Button");
            BuildingInScene second = Construction.CurrentBuildingInScene;
            DragTo(second, coop.transform.position);
            TestGame.Run("click PlaceButton");
            Assert.True(Construction.IsConstructing);
            TestGame.Run("click CancelBuildButton");
            Assert.False(Construction.IsConstructing);
            Assert.True(second == null);
            Assert.Equal(1000, GC.CurrentCash);

            // just off the farm (level 0: 20 x 20 around the centre): refused; back on a free spot: placed
            TestGame.Run("click Coop Buy Button");
            second = Construction.CurrentBuildingInScene;
            DragTo(second, new Vector3(0, 0, -10.6f));
            TestGame.Run("click PlaceButton");
            Assert.False(Construction.IsOnFarm);
            Assert.True(Construction.IsConstructing);
            DragTo(second, new Vector3(0, 0, 5));
            TestGame.Run("click PlaceButton");
            Assert.False(Construction.IsConstructing);
            Assert.Contains(second, GC.inScene);
            Assert.Equal(850, GC.CurrentCash); // the second coop: 100 x 1.5 x 1
            Assert.Equal(300, GC.BaseBuildings[0].CurrCost);
            Assert.Equal(space + 4, GC.AvaliableSpace);
        }

        #endregion

        #region 3 moving and rotating

        [Fact]
        public void ConstructionModeMovesAndRotatesABuilding()
        {
            TestGame.NewGame();
            BuildingInScene feeder = Placed("Feeder");

            TestGame.Run("click ConstructionModeButton");
            Tap(feeder);
            Assert.True(Construction.IsConstructing);
            DragTo(feeder, new Vector3(0, 0, 5));
            TestGame.Run("click EditPlaceButton");
            Assert.False(Construction.IsConstructing);
            Assert.InRange(Vector3.Distance(feeder.transform.position, new Vector3(0, 0, 5)), 0f, 0.1f);
            Assert.Equal(feeder.transform.position, feeder.thisBuilding.buildingPosition.Value());

            // Rotate is held while the pointer turns round the ring: the mouse is held down, then the button
            // pressed (`click` alone lets go at once), over open ground
            Tap(feeder);
            Engine.SetMousePosition(OnScreen(new Vector3(-3, 0, -8)));
            Engine.SetMouseButton(0, true);
            TestGame.Run("click EditRotateButton");
            Assert.True(Construction.Rotating);
            for (int i = 1; i <= 5; i++)
            {
                Engine.SetMousePosition(OnScreen(new Vector3(-3 + i * 2, 0, -8)));
                Engine.Frame();
            }
            Engine.SetMouseButton(0, false);
            TestGame.Run("wait 0.5", "click EditPlaceButton");
            Assert.False(Construction.Rotating);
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
            Tap(feeder);
            DragTo(feeder, Placed("Coop").transform.position);
            Assert.False(Construction.CanPlace);
            TestGame.Run("click EditPlaceButton");

            Assert.Equal(start, feeder.transform.position);
            Assert.Equal(start, feeder.thisBuilding.buildingPosition.Value());
        }

        #endregion

        #region 4 deleting

        [Fact]
        public void DeletingABuildingGivesHalfItsCostBack()
        {
            TestGame.NewGame();
            BuildingInScene incubator = Placed("Incubator");

            TestGame.Run("click ConstructionModeButton");
            Tap(incubator);
            TestGame.Run("click DeleteButton");
            Assert.Equal("Delete Building", Alert); // asked once first
            Assert.Equal(4, GC.inScene.Count);

            TestGame.Run("click AlertAcceptButton", "click DeleteButton");
            Assert.Equal(3, GC.inScene.Count);
            Assert.True(incubator == null);
            Assert.Equal(-1, GC.Buildings[3].ID);
            Assert.Equal(0, GC.BaseBuildings[1].Amount);
            Assert.Equal(50, GC.CurrentCash); // 25 + 50 / 2
            Assert.Null(Ring.SelectedBuilding);
        }

        [Fact]
        public void DeletingIsRefusedWhenFoodWaterOrSpaceWouldRunShortOrAnEggIsIncubating()
        {
            TestGame.NewGame();
            GC.CurrentCash = 100; // cash for an egg
            Tap(Placed("Incubator"));
            TestGame.Run("click EggShopButton", "click EggBuyButton");
            Assert.NotEqual(-1, Placed("Incubator").thisBuilding.IncEggID);

            TestGame.Run("click ConstructionModeButton");
            foreach (var (name, alert) in new[] { ("Feeder", "Food Shortage!"), ("Water Trough", "Water Shortage!"), ("Coop", "Space Shortage!"), ("Incubator", "Incubating Egg!") })
            {
                Tap(Placed(name));
                TestGame.Run("click DeleteButton");
                Assert.Equal(alert, Alert);
                TestGame.Run("click AlertAcceptButton", "click DeleteButton");
                Assert.Equal(4, GC.inScene.Count);
            }
        }

        #endregion

        #region 5 selecting

        [Fact]
        public void TappingABuildingShowsItsStatsOnTheRing()
        {
            TestGame.NewGame();

            Tap(Placed("Coop"));
            Assert.True(Ring.ShowingInfoRing);
            Assert.Equal("Coop", Ring.SelectedBuilding.Name);
            Assert.Equal("1/4", Ring.QuickSpaceValue.text);
            Assert.False(Ring.QuickFoodStats.activeSelf);
            Assert.Equal(Ring.SelectedBuilding.UsedAmountOf(Building.GiveType.EggStorage) + "/20", Ring.RefillStatsText.text);

            Tap(Placed("Feeder"));
            Assert.Equal("Feeder", Ring.SelectedBuilding.Name);
            Assert.Equal("4", Ring.QuickFoodValue.text);
            Assert.False(Ring.QuickSpaceStats.activeSelf);
            Assert.Equal("4/4", Ring.RefillStatsText.text);

            // open ground away from it: the ring goes
            TestGame.Run("tap " + At(new Vector3(-1, 0, -8)));
            Assert.False(Ring.ShowingInfoRing);
            Assert.Null(Ring.SelectedBuilding);
        }

        #endregion

        #region 6 upgrading

        [Fact]
        public void UpgradingACoopToItsMaxLevel()
        {
            TestGame.NewGame();
            Building coop = Placed("Coop").thisBuilding;
            InfoPanelInterface panel = Ring.UpgradeInterface;

            Tap(Placed("Coop"));
            TestGame.Run("click UpgradeButton", "click UpgradeBuildingButton");
            Assert.Equal("Not Enough Cash", Alert);
            Assert.Equal(1, coop.CurrLevel);
            Assert.Equal("$100", panel.costText.text);
            Assert.Equal("6", panel.maxChickensToText.text);

            GC.CurrentCash = 1000; // cash for the four levels
            int[] costs = { 100, 150, 300, 450 }; // LevelBaseCost, then x 1.5 x (level - 1)
            foreach (int cost in costs)
            {
                long cash = GC.CurrentCash;
                TestGame.Run("click AlertAcceptButton", "click UpgradeBuildingButton");
                Assert.Equal(cash - cost, GC.CurrentCash);
            }
            Assert.Equal(5, coop.CurrLevel);
            Assert.Equal(12, coop.GiveAmountOf(Building.GiveType.Space));
            Assert.Equal(60, coop.GiveAmountOf(Building.GiveType.EggStorage));
            Assert.Equal(11, GC.AvaliableSpace);
            Assert.Equal(1.1f, GC.EggWorth, 3); // the max level bonus
            Assert.Equal("Max LVL", panel.costText.text);
            Assert.False(panel.panelButton.gameObject.activeSelf);
            Assert.Equal(1, GC.TotalMaxUpgrades);
        }

        [Fact]
        public void AMaxLevelBuildingIsNotUpgradedAgain()
        {
            TestGame.NewGame();
            Building incubator = Placed("Incubator").thisBuilding; // max level 1

            Tap(Placed("Incubator"));
            TestGame.Run("click EggShopButton", "click IncubatorLevelButton", "click IncubatorLevelButton");

            Assert.Equal(1, incubator.CurrLevel);
            Assert.Equal(25, GC.CurrentCash);
            Assert.Equal(0, GC.TotalMaxUpgrades);
            Assert.Equal("MAX", GC.uiHandler.IncubatorLevelUI.text);
        }

        [Fact]
        public void UpgradingAnIncubatorsSpeed()
        {
            TestGame.NewGame();
            Building incubator = Placed("Incubator").thisBuilding;

            Tap(Placed("Incubator"));
            TestGame.Run("click EggShopButton");
            Assert.Equal("1x", GC.uiHandler.IncubatorSpeedUI.text);

            // MultiBaseCost x 2 x the speed-ups so far: the first is free, the next $100, then $200
            GC.CurrentCash = 100; // cash for the second speed-up
            TestGame.Run("click IncubatorSpeedButton");
            Assert.Equal(1.25f, incubator.Multiplier.Multi);
            Assert.Equal("1.25x", GC.uiHandler.IncubatorSpeedUI.text);
            Assert.Equal("$100", GC.uiHandler.IncubatorSpeedUpgradeCostUI.text);
            TestGame.Run("click IncubatorSpeedButton");
            Assert.Equal(0, GC.CurrentCash);
            Assert.Equal(1.5f, incubator.Multiplier.Multi);
            Assert.Equal("$200", GC.uiHandler.IncubatorSpeedUpgradeCostUI.text);
        }

        #endregion

        #region 7-8 draining, eggs

        [Fact]
        public void AFeederEmptiesMakesTheFarmUnhappyAndRefillsForItsCost()
        {
            TestGame.NewGame();
            BuildingInScene feeder = Placed("Feeder");
            int unhappiness = GC.CurrentUnhappiness;

            TestGame.Run("wait 250");
            Assert.Equal(2, feeder.thisBuilding.UsedAmountOf(Building.GiveType.Food)); // one unit every 120 s
            TestGame.Run("wait 250");
            Assert.Equal(0, feeder.thisBuilding.UsedAmountOf(Building.GiveType.Food));
            Assert.Equal(2, GC.EmptyResourceBuildings); // the trough too
            Assert.Equal(unhappiness + 10, GC.CurrentUnhappiness);
            Assert.True(feeder.ResourceAlert.activeSelf);

            Tap(feeder);
            Assert.Equal("0/4", Ring.RefillStatsText.text);
            Assert.Equal("$4", Ring.RefillCostText.text);
            GC.CurrentCash = 3; // short of the refill
            TestGame.Run("click RefillButton");
            Assert.Equal(0, feeder.thisBuilding.UsedAmountOf(Building.GiveType.Food));

            GC.CurrentCash = 10;
            TestGame.Run("click RefillButton", "wait 0.5");
            Assert.Equal(6, GC.CurrentCash);
            Assert.Equal(4, feeder.thisBuilding.UsedAmountOf(Building.GiveType.Food));
            Assert.Equal("Full", Ring.RefillCostText.text);
            Assert.False(feeder.ResourceAlert.activeSelf);
            Assert.Equal(1, GC.EmptyResourceBuildings);
            Assert.Equal(unhappiness + 5, GC.CurrentUnhappiness);
        }

        [Fact]
        public void ChickensFillTheirCoopWithEggsThatSellForCash()
        {
            TestGame.NewGame();
            Building coop = Placed("Coop").thisBuilding;

            TestGame.Run("wait 230"); // an egg every 10 s from its chicken, up to what it stores
            Assert.Equal(20, coop.UsedAmountOf(Building.GiveType.EggStorage));

            Tap(Placed("Coop"));
            TestGame.Run("click SellEggsButton");
            Assert.Equal(45, GC.CurrentCash); // 25 + 20 x EggWorth 1
            Assert.Equal(20, GC.TotalEggsSold);
            Assert.Equal(0, coop.UsedAmountOf(Building.GiveType.EggStorage));
        }

        [Fact]
        public void EggsSellForTheirRoundedWorth()
        {
            TestGame.NewGame();
            Building coop = Placed("Coop").thisBuilding;
            GC.CurrentCash = 1000; // cash to raise the coop to its max level: eggs are worth 1.1
            Tap(Placed("Coop"));
            TestGame.Run("click UpgradeButton", "click UpgradeBuildingButton", "click UpgradeBuildingButton",
                "click UpgradeBuildingButton", "click UpgradeBuildingButton", "click UpgradePanelCloseButton", "wait 60");

            int eggs = coop.UsedAmountOf(Building.GiveType.EggStorage);
            Assert.InRange(eggs, 5, 60);
            long cash = GC.CurrentCash;
            TestGame.Run("click SellEggsButton");
            Assert.Equal(cash + Mathf.RoundToInt(eggs * 1.1f), GC.CurrentCash);
            Assert.Equal(eggs, GC.TotalEggsSold);
        }

        #endregion
    }
}
