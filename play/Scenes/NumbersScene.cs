using UnityEngine;

namespace Play
{
    // Build index 1: the NumberController idle prototype. The number grows by the income every 0.25 s;
    // three upgrades raise the income, and their own upgrades multiply it.
    public static class NumbersScene
    {
        public static void Build()
        {
            Transform canvas = Play.Build.UI("Canvas").transform;
            NumberController numbers = Play.Build.Add<NumberController>("NumberController");
            numbers.NumberText = Play.Build.Text("NumberText", canvas);
            numbers.IncomeText = Play.Build.Text("IncomeText", canvas);

            // cost, income added per upgrade, multiplier added per upgrade's upgrade
            float[,] values = { { 5, 1, 0.5f }, { 50, 5, 0.5f }, { 500, 25, 0.5f } };
            numbers.Upgrades = new NumberController.UpgradeStruct[3];
            for (int i = 0; i < 3; i++)
            {
                Transform panel = Play.Build.UI("Upgrade" + i, canvas).transform;
                numbers.Upgrades[i] = new NumberController.UpgradeStruct
                {
                    CostText = Play.Build.Text($"Upgrade{i}CostText", panel),
                    UpgradeCostText = Play.Build.Text($"Upgrade{i}UpgradeCostText", panel),
                    AmountOwnedText = Play.Build.Text($"Upgrade{i}AmountOwnedText", panel),
                    UpgradeAmountOwnedText = Play.Build.Text($"Upgrade{i}UpgradeAmountOwnedText", panel),
                    BaseUpgradeCost = values[i, 0],
                    IncomeIncrease = values[i, 1],
                    MultiplierIncrease = values[i, 2],
                };
                int index = i;
                Play.Build.Button($"BuyUpgrade{i}", panel, () => numbers.BuyUpgrade(index));
                Play.Build.Button($"UpgradeUpgrade{i}", panel, () => numbers.UpgradeUpgrade(index));
            }
        }
    }
}
