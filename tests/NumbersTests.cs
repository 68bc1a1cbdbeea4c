using Play;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The Numbers scene (build index 1): the NumberController idle prototype.
    public class NumbersTests
    {
        static float Number => TestGame.Get<float>("NumberController.Number");
        static float Income => TestGame.Get<float>("NumberController.Income");

        [Fact]
        public void NumberGrowsByTheIncomeEveryQuarterSecond()
        {
            TestGame.Boot("Numbers");
            Assert.Equal(1f, Income);
            float last = Number, lastTick = Time.time;
            int ticks = 0;
            // The loop runs frame by frame, and each change of Number counts as one tick.
            while (Time.time < 3f)
            {
                Engine.Frame();
                if (Number == last)
                    continue;
                Assert.Equal(last + Income, Number);
                // Ticks come every 0.25 s; up to 0.35 allows for frames landing after the tick.
                Assert.InRange(Time.time - lastTick, 0.25f, 0.35f);
                last = Number;
                lastTick = Time.time;
                ticks++;
            }
            // 3 s at 0.25 s is at most 12 ticks; 8 allows for the time before the first tick.
            Assert.InRange(ticks, 8, 12);
            Assert.Equal(Number.ToString(), Find("NumberText"));
            Assert.Empty(Engine.Exceptions);
        }

        static string Find(string name) => Commands.Find(name).GetComponent<TMPro.TMP_Text>().text;

        [Fact]
        public void UpgradesChangeIncomeAndCostsOnlyWhenAffordable()
        {
            TestGame.Boot("Numbers");
            // Not affordable yet: nothing changes.
            TestGame.Run("call NumberController.BuyUpgrade 0", "call NumberController.UpgradeUpgrade 0");
            Assert.Equal(5f, TestGame.Get<float>("NumberController.Upgrades.0.CurrentUpgradeCost"));
            Assert.Equal(25f, TestGame.Get<float>("NumberController.Upgrades.0.UpgradeUpgradeCost"));
            Assert.Equal(1f, Income);

            TestGame.Run("wait 3");
            float before = Number;
            Assert.True(before >= 5f);
            TestGame.Run("click BuyUpgrade0");
            // Two owned: income 1 x 2, cost 5 x 1.15 x 2 rounded, the cost paid.
            Assert.Equal(2f, Income);
            // 5 x 1.15 x 2 = 11.5, rounded to 12.
            Assert.Equal(12f, TestGame.Get<float>("NumberController.Upgrades.0.CurrentUpgradeCost"));
            Assert.Equal("2", Find("Upgrade0AmountOwnedText"));
            // A tick may land just after the purchase, adding one Income.
            Assert.InRange(Number, before - 5f, before - 5f + Income);

            // The upgrade's upgrade (cost 25): multiplier 1.5, so income 1 x 2 x 1.5; next cost 25 x 2.
            TestGame.Run("wait 4");
            Assert.True(Number >= 25f);
            TestGame.Run("call NumberController.UpgradeUpgrade 0");
            // 1 x 2 x 1.5 = 3.
            Assert.Equal(3f, Income);
            // 25 x 2 = 50.
            Assert.Equal(50f, TestGame.Get<float>("NumberController.Upgrades.0.UpgradeUpgradeCost"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
