using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    // Events and saves: day, night and rain; the pumpkin attack; the fox at night; saving; Continue (offline
    // time, a broken save); the main menu. Played through play's scenes and commands, with the rules they rest on.
    public class EventsSaveTests
    {
        static GlobalEventManager Events => GlobalEventManager.instance;
        static PumpkinAttackEvent Pumpkins => PumpkinAttackEvent.instance;
        /// <summary>
        /// The field is named by a string, so renaming it in PumpkinAttackEvent is not caught by
        /// the compiler; these tests then fail when they run.
        /// </summary>
        static List<GameObject> PumpkinsOut => TestGame.Field<List<GameObject>>(Pumpkins, "currentPumpkinsOnScreen");
        static int Score => TestGame.Field<int>(Pumpkins, "score");
        static MainMenuController Menu => UnityEngine.Object.FindObjectOfType<MainMenuController>();

        // The save slots in the save folder, as SaveLoadHandler names them
        static string Slot(int slot) =>
            Path.Combine(Application.persistentDataPath, (slot == 1 ? "" : "Second") + "SaveData" + Environment.UserName + ".xml");

        /// <summary>
        /// PlayerPrefs "LastSave" changes with every save, so this path is read fresh each time and
        /// means the slot written last at that moment.
        /// </summary>
        static string LastSlot => Slot(PlayerPrefs.GetInt("LastSave"));

        static void Continue() => TestGame.Run("click ContinueButton", "wait 2");

        #region day, night and rain

        [Fact]
        public void DayNightAndRainComeRoundWithTheirAlertsAndHappiness()
        {
            TestGame.NewGame();
            WeatherHandler weather = WeatherHandler.instance;
            // Weather.xml gives the afternoon a 25% chance of rain and the morning 10%: made certain here, one way and the other
            weather.AllWeather[1].RainChance = 1f;
            weather.AllWeather[0].RainChance = 0f;
            // A fresh game starts in the morning (0), clear, with the morning's +2 happiness.
            Assert.Equal((0, WeatherProperties.Forecast.Clear, 2), (weather.CurrentWeather, weather.CurrentForecast, Farm.CurrentGlobalHappinessBuff));

            // the afternoon (from 180 s) rains: its +3 less 5, on the farm info panel and in the happiness; a tip says so
            TestGame.Run("wait 155", "click FarmInfoButton");
            // The weather is 1 (afternoon) and the forecast Raining.
            Assert.Equal((1, WeatherProperties.Forecast.Raining, -2), (weather.CurrentWeather, weather.CurrentForecast, Farm.CurrentGlobalHappinessBuff));
            Assert.Equal("-2", Farm.uiHandler.FarmWeatherHappUI.text);
            Assert.Equal(Farm.BaseHappiness + Farm.CurrentHappinessAdditive - Farm.CurrentUnhappiness - 2, Farm.CurrentOverallHappiness);
            Assert.Contains(Alerts.TipsAlerts, a => a.AlertName == "Rainy Day");
            Assert.True(Alerts.TipsAlertSideUI.activeSelf);

            // the evening (from 420 s) is night: the manager knows, a tip says so
            TestGame.Run("click FarmInfoCloseButton", "wait 240");
            Assert.Equal(2, weather.CurrentWeather);
            Assert.True(Events.isNight);
            Assert.Contains(Alerts.TipsAlerts, a => a.AlertName == "Night Time");

            // after the night (to 720 s) a new day's morning
            TestGame.Run("wait 300");
            Assert.Equal((0, 1, false), (weather.CurrentWeather, Farm.TotalDays, Events.isNight));
            Assert.Equal(2, Farm.CurrentGlobalHappinessBuff);
        }

        #endregion

        #region the pumpkin attack

        [Fact]
        public void PumpkinAttackOfferedByItsAlertIsPlayedAndEndsWithTheReward()
        {
            TestGame.NewGame();
            // The manager offers it TimeBetweenEvents (600 s) after the tutorial: shortened so the test needn't wait
            Events.TimeBetweenEvents = 5f;
            TestGame.Run("wait 6");
            Assert.True(Farm.eventUIParent.activeSelf);
            Assert.Equal("Pumpkin Attack!", Farm.eventTitle.text);
            Assert.Equal("Pumpkin Attack!", Alerts.AlertNameUI.text);
            Assert.False(Pumpkins.IsActive());

            TestGame.Run("click AlertStartEventButton");
            Assert.True(Pumpkins.IsActive());
            Assert.False(Farm.eventUIParent.activeSelf);
            Assert.False(Alerts.AlertPopup.gameObject.activeSelf);
            Assert.False(Farm.uiHandler.FarmNameInputField.interactable);
            Assert.All(AIManager.activeOnFarm, c => Assert.Equal("PumpkinEvent", c.currentState));

            // pumpkins come up, each on a free node that it takes
            TestGame.Run("wait 4");
            // At least 3 pumpkins are up by now, and never more than the cap of 15 asserted in the
            // next test.
            Assert.InRange(PumpkinsOut.Count, 3, 15);
            List<Node> taken = PumpkinsOut.Select(p => Grid.instance.NodeFromWorldPoint(p.transform.position)).ToList();
            Assert.All(taken, n => Assert.False(n.walkable));

            // a tap smashes one (the one farthest from the chickens, so it is the tap that does it)
            GameObject pumpkin = PumpkinsOut.OrderByDescending(p => AIManager.activeOnFarm.Min(c => Vector3.Distance(c.transform.position, p.transform.position))).First();
            int score = Score;
            TestGame.Run(Tap(pumpkin.transform.position));
            Assert.DoesNotContain(pumpkin, PumpkinsOut);
            Assert.False(pumpkin.GetComponent<MeshRenderer>().enabled);
            Assert.True(Score > score);

            // it ends after its 60 s: every pumpkin gone, the nodes free again, the result and its reward
            TestGame.Run("wait 57");
            Assert.False(Pumpkins.IsActive());
            Assert.Empty(PumpkinsOut);
            Assert.All(taken, n => Assert.True(n.walkable));
            Assert.True(Farm.uiHandler.FarmNameInputField.interactable);
            Assert.Equal("Pumpkins Smashed!", Alerts.AlertNameUI.text);
            Assert.StartsWith($"You got {Score} score!", Alerts.AlertContentsUI.text);
            long cash = Farm.CurrentCash;
            TestGame.Run("click AlertAcceptButton");
            // Each point of score pays 50 cash; a score of 3 adds 150.
            Assert.Equal(cash + Score * 50, Farm.CurrentCash);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PumpkinAttackStartsFromTheEventPanelAndKeepsToItsCap()
        {
            TestGame.NewGame();
            Events.TimeBetweenEvents = 5f;
            TestGame.Run("wait 6");
            Assert.True(Farm.eventUIParent.activeSelf);
            TestGame.Run("click EventButton");
            Assert.True(Pumpkins.IsActive());
            Assert.False(Farm.eventUIParent.activeSelf);
            // begun, its offer alert goes as the alert's own Start clears it
            Assert.DoesNotContain(Alerts.ImportantAlerts, a => a.AlertName == "Pumpkin Attack!");

            // Forty calls is far past the cap, and the count stays at 15.
            for (int i = 0; i < 40; i++)
                Pumpkins.SpawnPumpkin();
            Assert.Equal(15, PumpkinsOut.Count);

            // an event with no info entry begins all the same
            Pumpkins.EndEvent();
            // With an empty EventInfos there is no info to find for the event, and BeginEvent must
            // not throw.
            Events.EventInfos = new GlobalEventManager.EventInfo[0];
            TestGame.Run("call GameController.BeginEvent");
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ThePumpkinAttackIsRefusedDuringTheTutorial()
        {
            TestGame.NewGame(false);
            TestGame.Run("call GameController.BeginEvent", "wait 2");
            Assert.False(Pumpkins.IsActive());
            Assert.Empty(PumpkinsOut);
        }

        #endregion

        #region the fox at night

        [Fact]
        public void FoxWalksInAtNightChickensRunToTheCoopAndATapSendsItAway()
        {
            TestGame.NewGame();
            GameObject fox = Events.foxInScene;
            Vector3 den = fox.transform.position;
            Vector3 gate = Farm.GateHelper.transform.position;
            // The wait is worked out from Time.time so it stops half a second before night at 420
            // s, however long NewGame took. InvariantCulture keeps the decimal point a '.' on
            // every machine, so the command reads the number the same way.
            TestGame.Run("wait " + (419.5f - Time.time).ToString(CultureInfo.InvariantCulture));
            Assert.False(fox.activeSelf);

            // night falls at 420 s: the fox sets off from its den for the gate
            TestGame.Run("wait 1");
            Assert.True(FoxAttack.instance.IsActive());
            Assert.True(fox.activeSelf);
            // The fox has left its den and is not yet past the gate. This holds only while the
            // gate lies at a higher z than the den.
            Assert.InRange(fox.transform.position.z, den.z + 0.1f, gate.z);

            // a tapped chicken runs for its coop
            ChickenAI chicken = AIManager.activeOnFarm.First();
            TestGame.Run(Tap(chicken.transform.position + Vector3.up * 0.3f));
            Assert.Equal("RunToCoop", chicken.currentState);

            TestGame.Run("wait 2.5");
            // The fox is measured against the gate at the den's height, so only how far it is
            // across the ground counts.
            Assert.True(Vector3.Distance(fox.transform.position, new Vector3(gate.x, den.y, gate.z)) < 2f);
            TestGame.Run(Tap(fox.transform.position + Vector3.up * 0.5f), "wait 8");

            // back home it goes, and with no fox left the event is over
            Assert.False(fox.activeSelf);
            Assert.True(Vector3.Distance(den, fox.transform.position) < 0.2f);
            Assert.False(FoxAttack.instance.IsActive());
            Assert.Contains(chicken, AIManager.inCoops);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NoFoxComesDuringTheTutorial()
        {
            TestGame.NewGame(false);
            // These tutorial steps end with exactly one chicken on the farm.
            TestGame.Run(TestGame.Tutorial.Take(28).ToArray());
            Assert.Single(AIManager.activeOnFarm);
            // Evening, as the weather's clock brings it at 420 s
            WeatherHandler.instance.LoadWeather(2, WeatherProperties.Forecast.Clear);
            TestGame.Run("wait 2");
            Assert.True(TutorialHandler.instance.InTutorial);
            Assert.True(Events.isNight);
            Assert.False(FoxAttack.instance.IsActive());
            Assert.False(Events.foxInScene.activeSelf);
        }

        #endregion

        #region saving

        [Fact]
        public void TheTutorialsEndAutosaveAndExitSaveInTurnToTheTwoSlots()
        {
            TestGame.NewGame();
            Assert.True(File.Exists(Slot(1)));
            Assert.False(File.Exists(Slot(2)));
            // A new game saves to slot 1 and marks slot 2 as the next to write. The two slots take
            // turns.
            Assert.Equal((1, 2), (PlayerPrefs.GetInt("LastSave"), PlayerPrefs.GetInt("CurrentSave")));

            // The autosave comes within 61 s and writes slot 2.
            TestGame.Run("wait 61");
            Assert.True(File.Exists(Slot(2)));
            Assert.Equal((2, 1), (PlayerPrefs.GetInt("LastSave"), PlayerPrefs.GetInt("CurrentSave")));

            Farm.CurrentCash = 1234;   // a sum to find in the save
            TestGame.Run("click OptionsButton", "click SaveAndExitButton");
            Assert.True(Engine.QuitRequested);
            // Save and Exit takes the next turn, slot 1, so the sum below is found there.
            Assert.Equal((1, 2), (PlayerPrefs.GetInt("LastSave"), PlayerPrefs.GetInt("CurrentSave")));
            XElement user = XDocument.Load(Slot(1)).Root.Element("iUser");
            Assert.Equal("1234", user.Element("currentCashData").Value);
            // An entry with ID -1 is an empty place, so only the four placed buildings count.
            Assert.Equal(4, user.Element("buildingsData").Elements().Count(b => b.Element("ID").Value != "-1"));
            Assert.Equal("Cluckingham", user.Element("farmName").Value);
        }

        #endregion

        #region Continue

        [Fact]
        public void ContinueLoadsTheFarmBackAsItWasLeft()
        {
            TestGame.NewGame();
            Farm.CurrentCash = 5000;   // to afford what follows
            TestGame.Run(Tap(Placed("Coop")), "click UpgradeButton", "click UpgradeBuildingButton", "click UpgradePanelCloseButton", "click RingCloseButton",
                "click MissionsButton", "click Mission 0: Hatch your first chicken/CompleteButton", "click RewardOkButton", "click MissionsCloseButton",
                "click FarmInfoButton", "click UpgradeFarmButton", "click FarmInfoCloseButton", "wait 160",
                Tap(Placed("Incubator")), "click EggShopButton", "click EggBuyButton", "click EggShopCloseButton");
            var before = Snapshot();
            Assert.Equal(2, before.coop);
            Assert.Equal(1, before.level);
            Assert.Equal(1, before.missions);
            // By now the waits have run past 180 s, so it is afternoon.
            Assert.Equal(1, before.weather);
            Assert.True(before.egg);
            // How much the feeder has drained depends on how long the steps took, so only a range
            // is asserted.
            Assert.InRange(before.feeder, 1, 3);

            TestGame.Run("click OptionsButton", "click SaveAndExitButton");
            TestGame.Restart();
            // the egg's hatch time passes while the game is closed
            XDocument save = XDocument.Load(LastSlot);
            // Only an egg that is incubating has a nonzero HatchEndTime. Putting it 5 s in the
            // past means the egg must hatch on load. The value is written as DateTime.ToBinary to
            // match the save's own format.
            foreach (XElement end in save.Descendants("HatchEndTime").Where(e => e.Value != "0"))
                end.Value = DateTime.Now.AddSeconds(-5).ToBinary().ToString(CultureInfo.InvariantCulture);
            save.Save(LastSlot);
            Assert.True(Menu.ContinueButton.gameObject.activeSelf);
            Continue();

            Assert.Empty(Engine.Exceptions);
            Assert.Equal(before, Snapshot());
            Assert.False(TutorialHandler.instance.InTutorial);
            Egg egg = ChickenHandler.instance.IncubatingEggs[Placed("Incubator").thisBuilding.ID];
            Assert.Equal(Chicken.ChickenRarity.Normal, egg.EggRarity);
            Assert.True(egg.Hatched);
            Assert.Single(AIManager.allAIInScene);
            Assert.Equal("Offline Earnings!", Alerts.AlertNameUI.text);

            // a float give (egg quality) keeps its level gains in the float amount when loaded
            Building quality = new Building { Gives = new[] { new GiveClass { Type = Building.GiveType.EggQuality, FloatGiveAmount = 0.5f, LevelAmount = 1 } }, Multiplier = new MultiClass() };
            Building loaded = new Building();
            loaded.FromSave(new BuildingSave { Level = 3, Gives = new BuildingSave.GiveSave[0] }, quality);
            loaded.LevelUp();
            // The float amount takes the level gains: 0.5 plus 1 for each of levels 2, 3 and 4
            // gives 3.5. The int amount stays 0.
            Assert.Equal((0, 3.5f), (loaded.GiveAmountOf(Building.GiveType.EggQuality), loaded.GiveAmountOfFloat(Building.GiveType.EggQuality)));
        }

        (long cash, int buildings, int coop, int feeder, bool egg, int chickens, string name, int level, int missions, int weather, string alerts) Snapshot()
        {
            Building incubator = Placed("Incubator").thisBuilding;
            return (Farm.CurrentCash, Farm.inScene.Count, Placed("Coop").thisBuilding.CurrLevel, Placed("Feeder").thisBuilding.DrainingClass().UsedAmount,
                incubator.IncEggID == incubator.ID && ChickenHandler.instance.IncubatingEggs[incubator.ID].IsActive,
                ChickenHandler.instance.ChickenAmountTotal, ChickenHandler.instance.Chickens.First(c => c.isAssigned).Name,
                FarmBoundsHandler.instance.CurrentFarmLevel, UnityEngine.Object.FindObjectOfType<MissionsHandler>().CompletedMissionAmount,
                WeatherHandler.instance.CurrentWeather, string.Join(",", Alerts.CurrentAlerts.Select(a => a.AlertID).OrderBy(i => i)));
        }

        [Fact]
        public void OfflineTimeFillsTheCoopUpToItsStorageAndDrainsTheFeeders()
        {
            TestGame.NewGame();
            int eggs = Placed("Coop").thisBuilding.GrabGiveClass(Building.GiveType.EggStorage).UsedAmount;
            TestGame.Restart();
            // As if the game had been closed two hours ago: offline time is measured from the save's time stamp
            XDocument save = XDocument.Load(LastSlot);
            // ToBinary keeps the value in the form the save reads back.
            save.Root.Element("iUser").Element("timeOfSave").Value = DateTime.Now.AddHours(-2).ToBinary().ToString(CultureInfo.InvariantCulture);
            save.Save(LastSlot);
            Continue();

            // one chicken lays 720 eggs in 2 h (one each 10 s): the coop holds 20; food and water drain to their last unit
            Assert.Equal(20, Placed("Coop").thisBuilding.GrabGiveClass(Building.GiveType.EggStorage).UsedAmount);
            Assert.Equal(1, Placed("Feeder").thisBuilding.DrainingClass().UsedAmount);
            Assert.Equal(1, Placed("Water Trough").thisBuilding.DrainingClass().UsedAmount);
            Assert.Equal("Offline Earnings!", Alerts.AlertNameUI.text);
            // The seconds are matched loosely because some pass between editing the save and
            // loading it. Two hours is below the 3 hour cap, so the full time counts. Eggs laid is
            // 20 less those already in the coop.
            Assert.Matches($@"^You were offline for 2h 0m \d+s, offline generation is capped at 3 hours\. Your chickens layed {20 - eggs} eggs",
                Alerts.AlertContentsUI.text);
        }

        [Theory]
        [InlineData(true)]    // cut off while written
        [InlineData(false)]   // whole, but with no buildings (SaveLoadHandler.IsBrokenSave)
        public void ABrokenSaveFallsBackToTheOtherSlot(bool cutOff)
        {
            TestGame.NewGame();   // slot 1 at the tutorial's end, with $25
            Farm.CurrentCash = 777;
            TestGame.Run("wait 2");
            TestGame.Restart();   // closing saves slot 2, with $777
            Assert.Equal(2, PlayerPrefs.GetInt("LastSave"));
            string xml = File.ReadAllText(Slot(2));
            // Half the file is XML that will not parse. Singleline lets ".*" run across lines, and
            // because it is greedy it takes everything from the first buildingsData tag to the
            // last.
            File.WriteAllText(Slot(2), cutOff ? xml.Substring(0, xml.Length / 2)
                : Regex.Replace(xml, "<buildingsData>.*</buildingsData>", "<buildingsData />", RegexOptions.Singleline));
            Continue();

            Assert.True(Farm.finishedLoading);
            // Slot 1 still has the $25 from the end of the tutorial, not the $777 written to the
            // broken slot.
            Assert.Equal(25, Farm.CurrentCash);
            Assert.Equal(4, Farm.inScene.Count);
            Assert.Equal(1, UnityEngine.Object.FindObjectOfType<SaveLoadHandler>().LastSuccessfulSave);

            // both broken: nothing loads, yet the farm saves again
            TestGame.Restart();
            // Slot 1 gets a copy of the broken slot 2, so neither slot can load.
            File.Copy(Slot(2), Slot(1), true);
            Continue();
            // Even with nothing loaded, Save and Exit must still write a slot and move LastSave
            // on.
            TestGame.Run("wait 8", "click OptionsButton", "click SaveAndExitButton");
            Assert.Empty(Engine.Exceptions);
            Assert.Equal(1, PlayerPrefs.GetInt("LastSave"));
        }

        [Fact]
        public void APendingPumpkinResultComesBackWithTheSave()
        {
            TestGame.NewGame();
            // BeginEvent is called straight away, and waiting past its 60 s leaves the result
            // alert open when the game closes.
            TestGame.Run("call GameController.BeginEvent", "wait 62");
            Assert.Equal("Pumpkins Smashed!", Alerts.AlertNameUI.text);
            TestGame.Restart();
            Continue();

            Assert.Empty(Engine.Exceptions);
            Assert.Contains(Alerts.CurrentAlerts, a => a.AlertName == "Pumpkins Smashed!");
        }

        [Fact]
        public void ContinueAfterPlayingInTheSameRunHasOnlyTheSavedChickens()
        {
            TestGame.NewGame();
            // Going back to the menu in the same run keeps static state. Continue must not add the
            // saved chickens to those already loaded.
            TestGame.Run("scene MainMenu");
            Continue();
            Assert.Equal(1, ChickenHandler.instance.ChickenAmountTotal);
            Assert.Single(AIManager.allAIInScene);
            Assert.Single(AIManager.activeOnFarm.Concat(AIManager.inCoops));
        }

        #endregion

        #region the main menu

        [Fact]
        public void MainMenuKeepsOptionsAsksBeforeExitAndWarnsBeforeANewGameOverASave()
        {
            TestGame.NewGame();
            TestGame.Restart();
            // a save: Continue, and no New Game but through the warning
            Assert.True(Menu.ContinueButton.gameObject.activeSelf);
            Assert.False(Menu.NewGameButton.gameObject.activeSelf);

            // options are kept from run to run (no command drags a slider: its value set as a drag would)
            TestGame.Run("click OptionsButton", "click ShadowToggle");
            // The value is set as a drag would set it, since no command drags a slider.
            Menu.MusicSlider.value = 0.25f;
            TestGame.Run("click CloseOptionsButton", "click ExitButton", "click ExitNoButton");
            Assert.False(Menu.ExitWarningPanel.activeSelf);
            Assert.False(Engine.QuitRequested);
            TestGame.Run("click ExitButton", "click ExitYesButton");
            Assert.True(Engine.QuitRequested);
            TestGame.Restart();
            Assert.False(Menu.ShadowToggle.isOn);
            // With shadows off, the shadow distance is 0.
            Assert.Equal(0, QualitySettings.shadowDistance);
            Assert.Equal(0.25f, Menu.MusicSlider.value);
            Assert.Equal(0.25f, Menu.MusicAudioSource.volume);

            TestGame.Run("click OptionsButton", "click ResetSaveButton");
            Assert.True(Menu.NewGameWarningPanel.activeSelf);
            TestGame.Run("click CancelNewGameButton");
            Assert.False(Menu.NewGameWarningPanel.activeSelf);
            TestGame.Run("click ResetSaveButton", "click AcceptResetButton");
            Assert.True(Menu.NewGameButton.gameObject.activeSelf);
            Assert.False(Menu.ContinueButton.gameObject.activeSelf);
            Assert.False(Menu.OptionsPanelObject.activeSelf);
            TestGame.Run("click NewGameButton", "wait 1");
            Assert.True(TutorialHandler.instance.InTutorial);
            // A fresh farm starts with $300.
            Assert.Equal(300, Farm.CurrentCash);
        }

        [Fact]
        public void NewGameOverASaveFromTheWarningStartsAFreshFarm()
        {
            TestGame.NewGame();
            TestGame.Restart();
            // The warning's override button starts the new game without clearing the save first.
            TestGame.Run("click OptionsButton", "click ResetSaveButton", "click OverrideSaveButton", "wait 1");
            Assert.True(TutorialHandler.instance.InTutorial);
            Assert.Equal(300, Farm.CurrentCash);
            Assert.Empty(Farm.inScene);
        }

        #endregion
    }
}
