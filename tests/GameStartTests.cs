using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The game started as its players start it: the main menu, New Game, the farm with its AI scene, the tutorial.
    public class GameStartTests
    {
        [Fact]
        public void NewGameFromTheMainMenuRunsTenMinutesOfTheFarm()
        {
            TestGame.Boot(Game.FirstScene);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

            string screen = TestGame.Run("call MainMenuController.PressedNewGame", "wait 600", "screen");

            Assert.Empty(Engine.Exceptions);
            Assert.True(SceneManager.GetSceneByName("Farm").isLoaded);
            Assert.True(SceneManager.GetSceneByName("AI").isLoaded);
            Assert.False(SceneManager.GetSceneByName("MainMenu").isLoaded);
            // The 2 s margin covers the frames spent loading scenes.
            Assert.InRange(Time.time, 600f, 602f);

            // The tutorial's first section has begun, waiting on its first step
            Assert.True(TestGame.Get<bool>("TutorialHandler.InTutorial"));
            Assert.Equal(0, TestGame.Get<int>("TutorialHandler.CurrentSection.SectionID"));

            // The HUD: a new farm's cash, and nothing built yet
            Dictionary<string, string> hud = screen.Split('\n').Where(l => l.Contains(": "))
                .Select(l => l.Split(new[] { ": " }, 2, System.StringSplitOptions.None))
                .GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.First()[1].Trim());
            Assert.Equal(300L, TestGame.Get<long>("GameController.CurrentCash"));
            Assert.Equal("$300", hud["Cash"]);
            Assert.Equal("0", hud["Space"]);
            Assert.Equal("0", hud["Food"]);
            Assert.Equal("0", hud["Water"]);
            Assert.False(hud.ContainsKey("Income"));   // deprecated: the HUD shows no income figure
            Assert.Equal(TestGame.Get<int>("GameController.CurrentOverallHappiness"), int.Parse(hud["Happiness"]));
            // Ten minutes in, night has fallen (Weather.xml: morning 180 s, afternoon 240 s, evening 120 s)
            Assert.Equal(3, TestGame.Get<int>("WeatherHandler.CurrentWeather"));
        }

        [Fact]
        public void TheTutorialPlaysThroughToAFarmThatIsFreeToUse()
        {
            // The feeder dropped half on the coop: Place refuses it and the tutorial waits on that step
            TestGame.NewGame(false);
            // After eight tutorial commands, the feeder is dragged right onto the coop instead of
            // into place.
            TestGame.Run(TestGame.Tutorial.Take(8).Concat(new[] { "drag 960 540 1200 540", "click PlaceButton" }).ToArray());
            Assert.Equal(1, TestGame.Get<int>("GameController.inScene.Count"));
            // The tutorial still waits on the Place press, not on a later step.
            Assert.Equal(TutorialStep.WaitForType.ConstructionButtonPress, TestGame.Get<TutorialStep.WaitForType>("TutorialHandler.CurrentSection.CurrentStep.WaitFor"));
            // dragged off the coop, it goes down and the tutorial plays on
            TestGame.Run(new[] { "drag 1150 540 620 540" }.Concat(TestGame.Tutorial.Skip(9)).ToArray());
            Assert.False(TestGame.Get<bool>("TutorialHandler.InTutorial"));

            Assert.Empty(Engine.Exceptions);
            Assert.Equal(4, TestGame.Get<int>("GameController.inScene.Count"));
            Assert.Equal(1, TestGame.Get<int>("ChickenHandler.ChickenAmountTotal"));
            Assert.True(TestGame.Get<bool>("GameController.panningUnlocked"));
            // the buttons the tutorial held back come back
            Assert.All(TestGame.Get<UnityEngine.UI.Button[]>("TutorialHandler.AllButtons"), b => Assert.True(b.interactable));
        }
    }
}
