/*
 * Runs an incremental counter: every quarter second Update adds Income to Number and refreshes all
 * text. Each upgrade has a bought count and a multiplier. BuyUpgrade and UpgradeUpgrade spend
 * Number and raise that upgrade's CurrentIncomeAddition and cost, then UpdateIncome sums the
 * additions into Income. Start seeds the first upgrade as owned, so Upgrades needs at least one
 * entry.
 */
using TMPro;
using UnityEngine;

public class NumberController : MonoBehaviour
{

    [System.Serializable]
    public struct UpgradeStruct
    {
        public TextMeshProUGUI CostText;
        public TextMeshProUGUI UpgradeCostText;
        public TextMeshProUGUI AmountOwnedText;
        public TextMeshProUGUI UpgradeAmountOwnedText;
        public float BaseUpgradeCost;
        public float IncomeIncrease;
        
        public float CurrentIncomeAddition;
        public float UpgradeAmount;
        public float CurrentUpgradeCost;
        
        public float CurrentMultiplier;
        public float MultiplierIncrease;
        
        public float UpgradeUpgradeCost;
        public float UpgradeUpgradeAmount;
    }

    public TextMeshProUGUI NumberText;
    public TextMeshProUGUI IncomeText;

    private float Number;
    private float Income;
    private int NumberToDisplay;
    public UpgradeStruct[] Upgrades;



    float tickTimer;
    void Start()
    {
        if (Application.isEditor)
        {
            Application.runInBackground = true;
        }
        // Only the first upgrade starts owned, with one unit giving IncomeIncrease per tick; the
        // others add nothing until bought.
        Upgrades[0].CurrentIncomeAddition = Upgrades[0].IncomeIncrease;
        Income = Upgrades[0].CurrentIncomeAddition;
        Upgrades[0].UpgradeAmount = 1;
        for (int i = 0; i < Upgrades.Length; i++)
        {
            Upgrades[i].CurrentMultiplier = 1;
            Upgrades[i].CurrentUpgradeCost = Upgrades[i].BaseUpgradeCost;
            // Multiplier upgrades start at five times the base cost; for example, 10 gives 50.
            Upgrades[i].UpgradeUpgradeCost = Upgrades[i].BaseUpgradeCost * 5;
        }
        UpdateAllText();
    }

    // Update is called once per frame
    void Update()
    {
        // Time builds up until it reaches 0.25 s, then the next frame ticks and resets to 0,
        // dropping the surplus. Income is added once per tick, so about four times a second.
        if (tickTimer < 0.25f)
        {
            tickTimer += Time.deltaTime;
        }
        else
        {
            UpdateNumber();
            tickTimer = 0;
        }    
        
    }

    void UpdateNumber()
    {
        Number += Income;
        UpdateAllText();
    }

    public void UpdateIncome()
    {
        Income = 0;
        for (int i = 0; i < Upgrades.Length; i++)
        {
            // Each addition is rounded to two places before summing.
            Income += (float)System.Math.Round(Upgrades[i].CurrentIncomeAddition, 2);
        }
    }

    void UpdateAllText()
    {
        NumberText.text = System.Math.Round(Number, 2).ToString();
        IncomeText.text = (Income).ToString();


        for (int i = 0; i < Upgrades.Length; i++)
        {
            Upgrades[i].CostText.text = (Upgrades[i].CurrentUpgradeCost).ToString();
            Upgrades[i].UpgradeCostText.text = (Upgrades[i].UpgradeUpgradeCost).ToString();
            Upgrades[i].AmountOwnedText.text =(Upgrades[i].UpgradeAmount).ToString();
            Upgrades[i].UpgradeAmountOwnedText.text = (Upgrades[i].UpgradeUpgradeAmount).ToString();
        }
    }

    public void BuyUpgrade(int Upgrade)
    {
        // When Number falls short nothing is bought, yet Income is still recomputed below.
        if(Number >= Upgrades[Upgrade].CurrentUpgradeCost)
        {
            Upgrades[Upgrade].UpgradeAmount++;
            //Increases the income of upgrade
            Upgrades[Upgrade].CurrentIncomeAddition = Upgrades[Upgrade].IncomeIncrease * Upgrades[Upgrade].UpgradeAmount * Upgrades[Upgrade].CurrentMultiplier;
            Number -= Upgrades[Upgrade].CurrentUpgradeCost;
            
            //Increases the cost by the designated amount
            Upgrades[Upgrade].CurrentUpgradeCost = Upgrades[Upgrade].BaseUpgradeCost * (1.15f * Upgrades[Upgrade].UpgradeAmount);
            Upgrades[Upgrade].CurrentUpgradeCost = Mathf.RoundToInt(Upgrades[Upgrade].CurrentUpgradeCost);
            UpdateAllText();
        }
        UpdateIncome();
    }
    public void UpgradeUpgrade(int Upgrade)
    {
        if(Number >= Upgrades[Upgrade].UpgradeUpgradeCost)
        {
            Upgrades[Upgrade].UpgradeUpgradeAmount++;
            Upgrades[Upgrade].CurrentMultiplier += Upgrades[Upgrade].MultiplierIncrease;
            Number -= Upgrades[Upgrade].UpgradeUpgradeCost;
            // Each purchase multiplies the cost by twice the new count, so it compounds: 50, 100,
            // 400, 2400.
            Upgrades[Upgrade].UpgradeUpgradeCost = Upgrades[Upgrade].UpgradeUpgradeCost * (2*Upgrades[Upgrade].UpgradeUpgradeAmount);
            Upgrades[Upgrade].UpgradeUpgradeCost = Mathf.RoundToInt(Upgrades[Upgrade].UpgradeUpgradeCost);
            
            Upgrades[Upgrade].CurrentIncomeAddition = Upgrades[Upgrade].IncomeIncrease * Upgrades[Upgrade].UpgradeAmount * Upgrades[Upgrade].CurrentMultiplier;
        }
        UpdateIncome();
    }
}
