using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The rules the farm's data classes carry: drains, building levels and saves, egg cost and hatch time.
    public class FarmDataTests
    {
        static GiveClass Give(Building.GiveType type, int amount, int levelAmount, int maxLevel = 0)
        {
            return new GiveClass { Type = type, GiveAmount = amount, UsedAmount = 0, LevelAmount = levelAmount, MaxLevel = maxLevel };
        }

        static Building BaseCoop()
        {
            return new Building
            {
                ID = 3, Name = "Coop", BaseCost = 100, LevelBaseCost = 50, LevelCostIncreaser = 1.5f, CurrLevel = 1, MaxLevel = 5,
                Gives = new[] { Give(Building.GiveType.Space, 4, 2), Give(Building.GiveType.EggStorage, 10, 5, 3) },
                Multiplier = new MultiClass { UseMulti = true, Multi = 1f, MultiIncreaseAmount = 0.5f, MultiBaseCost = 20 },
            };
        }

        static Building BaseTrough()
        {
            GiveClass water = Give(Building.GiveType.Water, 4, 1);
            water.DoesDrain = true;
            water.UsedAmount = 4;
            water.DrainTime = 1f;
            water.RefillCost = 5;
            return new Building { ID = 1, Name = "Trough", CurrLevel = 1, MaxLevel = 3, ShouldUpdate = true, Gives = new[] { water }, Multiplier = new MultiClass() };
        }

        // Ticks like GameController.TickUpdate, every 0.25 s of game time
        static void Tick(Building b, float seconds)
        {
            for (float t = 0; t < seconds - 0.001f; t += 0.25f)
            {
                Engine.Run(0.25f);
                b.UpdateDrains();
            }
        }

        [Fact]
        public void DrainEmptiesOverItsDrainTimeAndRefills()
        {
            TestGame.Reset();
            Building trough = new Building();
            trough.SetToDefault(BaseTrough());
            trough.ID = 0;
            trough.StartDrains();

            Tick(trough, 0.75f);
            Assert.Equal(4, trough.UsedAmountOf(Building.GiveType.Water));
            Tick(trough, 0.5f);
            Assert.Equal(3, trough.UsedAmountOf(Building.GiveType.Water));
            Tick(trough, 3f);
            Assert.True(trough.CompletelyDrained());
            Tick(trough, 2f);
            Assert.Equal(0, trough.UsedAmountOf(Building.GiveType.Water));

            // Refilling costs RefillCost a unit and restarts the countdown
            GameController gc = new GameObject("GameController").AddComponent<GameController>();
            gc.CurrentCash = 19;
            Assert.False(gc.RefillBuilding(trough));
            gc.CurrentCash = 25;
            Assert.True(gc.RefillBuilding(trough));
            Assert.Equal(5, gc.CurrentCash);
            Assert.Equal(4, trough.UsedAmountOf(Building.GiveType.Water));
            Tick(trough, 0.75f);
            Assert.Equal(4, trough.UsedAmountOf(Building.GiveType.Water));
            Tick(trough, 0.5f);
            Assert.Equal(3, trough.UsedAmountOf(Building.GiveType.Water));
        }

        [Fact]
        public void BuildingLevelsUpAndRoundTripsThroughTheSave()
        {
            TestGame.Reset();
            Building baseCoop = BaseCoop();
            baseCoop.Amount = 2;
            baseCoop.CalcBaseCurrCost();
            Assert.Equal(300, baseCoop.CurrCost);

            Building coop = new Building();
            coop.SetToDefault(baseCoop);
            coop.ID = 7;
            coop.PublicFacingName = "Coop 1";
            coop.buildingPosition = new Vector3Class { x = 1, y = 0, z = -2 };
            coop.buildingRotation = new Vector3Class { y = 90 };
            Assert.Equal(50, coop.LevelCurrCost);
            coop.LevelUp();
            coop.LevelUp();
            Assert.Equal(150, coop.LevelCurrCost);
            coop.LevelUp();
            Assert.Equal(4, coop.CurrLevel);
            Assert.Equal(10, coop.GiveAmountOf(Building.GiveType.Space));
            Assert.Equal(20, coop.GiveAmountOf(Building.GiveType.EggStorage));
            coop.IncreaseMulti();
            coop.UpdateUsedAmount(3, Building.GiveType.Space);
            coop.UpdateUsedAmount(12, Building.GiveType.EggStorage);

            UserData data = new UserData();
            data.iUser.baseBuildingsData = new[] { baseCoop };
            data.iUser.buildingsData = new[] { new BuildingSave(), new BuildingSave() };
            data.iUser.buildingsData[0].GrabBuildingData(coop);
            Chicken hen = new Chicken { Name = "Henny", Rarity = Chicken.ChickenRarity.Rare, isAssigned = true, AssignedCoopID = 7, FoodNeeded = 2, EggQuality = 0.5f, myBio = new ChickenBio { favType = AIInteractionEnum.Chess }, SavePosition = new Vector3Class { x = 3 } };
            data.iUser.chickenData = new[] { new ChickenSave() };
            data.iUser.chickenData[0].GrabChickenData(hen);
            data.iUser.incubatingEggs = new[] { new Egg { EggRarity = Chicken.ChickenRarity.Golden, IsActive = true, HatchCountdown = 12.5f } };
            data.iUser.alertSaves = new[] { new AlertSave { AlertID = 2, AlertActive = true } };
            data.iUser.currentForecast = WeatherProperties.Forecast.Raining;

            XmlSerializer xs = new XmlSerializer(typeof(UserData));
            StringWriter w = new StringWriter();
            xs.Serialize(w, data);
            UserData read = (UserData)xs.Deserialize(new StringReader(w.ToString()));
            StringWriter again = new StringWriter();
            xs.Serialize(again, read);
            Assert.Equal(w.ToString(), again.ToString());
            Assert.Equal(-1, read.iUser.buildingsData[1].ID);
            Assert.Equal("Henny", read.iUser.chickenData[0].Name);
            Assert.Equal(AIInteractionEnum.Chess, read.iUser.chickenData[0].FavType);

            Building loaded = new Building();
            loaded.FromSave(read.iUser.buildingsData[0], read.iUser.baseBuildingsData[0]);
            Assert.Equal(7, loaded.ID);
            Assert.Equal("Coop 1", loaded.PublicFacingName);
            Assert.Equal(4, loaded.CurrLevel);
            Assert.Equal(10, loaded.GiveAmountOf(Building.GiveType.Space));
            Assert.Equal(20, loaded.GiveAmountOf(Building.GiveType.EggStorage));
            Assert.Equal(3, loaded.UsedAmountOf(Building.GiveType.Space));
            Assert.Equal(12, loaded.UsedAmountOf(Building.GiveType.EggStorage));
            Assert.Equal(coop.LevelCurrCost, loaded.LevelCurrCost);
            Assert.Equal(1.5f, loaded.Multiplier.Multi);
            Assert.Equal(new Vector3(1, 0, -2), loaded.buildingPosition.Value());
            Assert.Equal(90f, loaded.buildingRotation.y);
        }

        [Fact]
        public void EggCostAndHatchTime()
        {
            Egg egg = new Egg { EggRarity = Chicken.ChickenRarity.Normal, BaseCost = 100, BaseHatchTime = 60f };
            egg.CalculateCurrentCost(0, 0);
            Assert.Equal(100, egg.currentCost);
            egg.CalculateCurrentCost(2, 5);
            Assert.Equal(230, egg.currentCost);

            egg.CalculateHatchTime(0, 1f);
            Assert.Equal(60f, egg.CalculatedHatchTime);
            egg.CalculateHatchTime(5, 2f);
            Assert.Equal(45f, egg.CalculatedHatchTime);

            // Incubating: a faster incubator keeps how far along the egg is
            Egg inc = new Egg(egg) { IsActive = true };
            inc.CalculateHatchTime(0, 1f);
            inc.HatchCountdown = 30f;
            inc.UpdateCalculatedHatchTime(0, 2f);
            Assert.Equal(30f, inc.CalculatedHatchTime);
            Assert.Equal(15f, inc.HatchCountdown);
            Assert.False(inc.UpdateHatchCountdown(10f));
            Assert.True(inc.UpdateHatchCountdown(5f));
            Assert.True(inc.Hatched);

            // The save keeps the time left, and it goes on while the game is closed
            Egg saved = new Egg { IsActive = true, HatchCountdown = 100f };
            saved.SaveHatchTime();
            saved.HatchCountdown = 0;
            saved.LoadHatchTime();
            Assert.InRange(saved.HatchCountdown, 98f, 100f);
            saved.HatchEndTime = DateTime.Now.AddSeconds(-5).ToBinary();
            saved.LoadHatchTime();
            Assert.True(saved.Hatched);
        }
    }
}
