/*
 * Shows and refreshes a sliding panel that describes one Building: its name, level, upgrade cost,
 * current stat values and, below max level, the values the next upgrade brings. ShowPanel slides
 * the panel in through the TransitionManager once; while it stays open, later calls only refresh
 * the contents. UpdateUpgradeInfo sets the cost and level texts, then calls DisplayCurrentStats
 * and either DisplayLevelStats or HideLevelStats. Each display pass first hides its row holders
 * and re-enables only those whose GiveType the building provides. HidePanel clears isOpen, slides
 * out or queues the transform depending on other open panels, hides every row and tells the ring
 * handler.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InfoPanelInterface : MonoBehaviour
{
    // References to all the Text Components on the UI
    public Vector3 onScreenPosition;
    public Image PanelImage;
    /// <summary>
    /// Set by ShowPanel and cleared by HidePanel; while true, ShowPanel skips the slide-in and only
    /// rewrites the contents.
    /// </summary>
    public bool isOpen = false;
    public TextMeshProUGUI nameText, levelText, costText;
    /// <summary>
    /// Holders without the "level" prefix frame the current-value rows; the "level" holders frame
    /// the next-upgrade rows and are switched on and off as a separate group.
    /// </summary>
    public GameObject levelDivider, currChickenHolder, maxChickenHolder, foodHolder, waterHolder, happinessHolder, incubatorSpeedHolder,eggStorageHolder,eggQualityHolder, levelMaxChickenHolder, levelFoodHolder, levelWaterHolder, levelHappinessHolder, levelIncubatorSpeedHolder,levelEggStorageHolder,levelEggQualityHolder;
    /// <summary>
    /// The "Curr"/"Cur" texts are filled by DisplayCurrentStats and the "To" texts by
    /// DisplayLevelStats.
    /// </summary>
    public TextMeshProUGUI currChickensText, maxChickensCurrText, maxChickensToText, foodCurrText, foodToText, waterCurrText, waterToText, happinessCurrText, happinessToText, incubatorSpeedCurText, incubatorSpeedToText,eggStorageCurrText,eggStorageToText,eggQualityCurrText,eggQualityToText;
    // Establish references to panelbutton for upgrades and ringhandler for controlling what's happening
    public InfoPanelButton panelButton;
    /// <summary>
    /// HidePanel reads uIHandler's ShopPanelOpen and FarmInfoPanelOpen flags through this reference
    /// and resets its ShowingInfoPanel flag.
    /// </summary>
    public InfoRingHandler ringHandler;
    public ChickenHandler chickenHandler;
    public TransitionManager transitionManager;

    private void Start()
    {
    }

    public void ShowPanel(Building buildingToUpgrade)
    {
        // Render panel, update current stats and references in upgrade handler 
        if (isOpen == true)
        {
            // Already open: the panel stays on screen and only its contents switch to the new
            // building.
            UpdateUpgradeInfo(buildingToUpgrade);
            return;
        }

        isOpen = true;
        // Slides the panel in with a parallel transition at the manager's own LerpSpeed.
        transitionManager.BeginTransition(transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true, transitionManager.LerpSpeed);
        UpdateUpgradeInfo(buildingToUpgrade);
        // Set here as well because UpdateUpgradeInfo skips this assignment for a building at max
        // level.
        panelButton.buildingToUpgrade = buildingToUpgrade;
    }
    public void UpdateUpgradeInfo(Building buildingToUpgrade)
    {
        // Re-enabled on every call so a button hidden for a maxed building shows again for one
        // that can still level up.
        panelButton.gameObject.SetActive(true);
        // For example, CurrLevel 5 with MaxLevel 5 hides the button and shows "Max LVL" instead of
        // a price.
        if (buildingToUpgrade.CurrLevel >= buildingToUpgrade.MaxLevel)
        {
            panelButton.gameObject.SetActive(false);
            costText.text = "Max LVL";
        }
        else
        {
            panelButton.buildingToUpgrade = buildingToUpgrade;
            costText.text = GameController.FormatNumber(buildingToUpgrade.LevelCurrCost);
        }

        nameText.text = buildingToUpgrade.PublicFacingName;
        // When the building's multiplier is in use, the label shows MultiAmount rather than
        // CurrLevel.
        if (buildingToUpgrade.Multiplier.UseMulti)
        {
            levelText.text = "LVL." + buildingToUpgrade.Multiplier.MultiAmount.ToString();
        }
        else
        {
            levelText.text = "LVL." + buildingToUpgrade.CurrLevel.ToString();
        }
        // Current values are always shown; the next-level column appears only while CurrLevel is
        // below MaxLevel.
        DisplayCurrentStats(buildingToUpgrade);
        if (buildingToUpgrade.CurrLevel < buildingToUpgrade.MaxLevel)
        {
            DisplayLevelStats(buildingToUpgrade);
        }
        else
        {
            HideLevelStats();
        }
    }
    /// <summary>
    /// Hides every current-value row first so rows left from a previously shown building don't
    /// linger, then enables one row per GiveType the building provides.
    /// </summary>
    public void DisplayCurrentStats(Building buildingToUpgrade)
    {
        // Fetch current build's stats from classes
        currChickenHolder.SetActive(false);
        maxChickenHolder.SetActive(false);
        foodHolder.SetActive(false);
        waterHolder.SetActive(false);
        happinessHolder.SetActive(false);
        incubatorSpeedHolder.SetActive(false);
        eggStorageHolder.SetActive(false);
        eggQualityHolder.SetActive(false);

        // Hidden here; DisplayLevelStats shows it again when a next-level column follows.
        levelDivider.SetActive(false);
        if (buildingToUpgrade.DoesGive(Building.GiveType.Space))
        {
            currChickenHolder.SetActive(true);
            currChickensText.text = buildingToUpgrade.UsedAmountOf(Building.GiveType.Space).ToString();
            maxChickenHolder.SetActive(true);
            maxChickensCurrText.text = buildingToUpgrade.GiveAmountOf(Building.GiveType.Space).ToString();
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.Food))
        {
            foodHolder.SetActive(true);
            foodCurrText.text = buildingToUpgrade.GiveAmountOf(Building.GiveType.Food).ToString();
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.Water))
        {
            waterHolder.SetActive(true);
            waterCurrText.text = buildingToUpgrade.GiveAmountOf(Building.GiveType.Water).ToString();
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.Happiness))
        {
            happinessHolder.SetActive(true);
            happinessCurrText.text = buildingToUpgrade.GiveAmountOf(Building.GiveType.Happiness).ToString();
        }
        // Incubation buildings replace the cost text written by UpdateUpgradeInfo, "Max LVL"
        // included, with the multiplier's current cost.
        if (buildingToUpgrade.DoesGive(Building.GiveType.Incubation))
        {
            costText.text = GameController.FormatNumber(buildingToUpgrade.Multiplier.MultiCurrCost);
            incubatorSpeedHolder.SetActive(true);
            incubatorSpeedCurText.text = buildingToUpgrade.Multiplier.Multi.ToString();
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.EggStorage))
        {
            eggStorageHolder.SetActive(true);
            // Egg storage goes through FormatNumberNoCash; the other integer stats use plain
            // ToString.
            eggStorageCurrText.text = GameController.FormatNumberNoCash(buildingToUpgrade.GiveAmountOf(Building.GiveType.EggStorage));
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.EggQuality))
        {
            eggQualityHolder.SetActive(true);
            // Egg quality reads the float give amount rather than the integer one.
            eggQualityCurrText.text = buildingToUpgrade.GiveAmountOfFloat(Building.GiveType.EggQuality).ToString();
        }
    }
    /// <summary>
    /// Each next value is the current give amount plus the per-level amount, e.g. Food giving 10
    /// with LevelAmountOf 2 shows "12". A max-level bonus is then added on top when the next
    /// upgrade reaches MaxLevel.
    /// </summary>
    public void DisplayLevelStats(Building buildingToUpgrade)
    {
        // Clears all level rows so only the ones for this building's GiveTypes are re-enabled
        // below.
        HideLevelStats();
        levelDivider.SetActive(true);
        if (buildingToUpgrade.DoesGive(Building.GiveType.Space))
        {
            // Skips the Space row when the building or its own Space give class has reached that
            // class's MaxLevel, so a capped capacity shows no next value.
            if (buildingToUpgrade.CurrLevel >= buildingToUpgrade.MaxLevel || buildingToUpgrade.CurrLevel >= buildingToUpgrade.GrabGiveClass(Building.GiveType.Space).MaxLevel)
            {
                levelMaxChickenHolder.SetActive(false);
            }
            else
            {
                levelMaxChickenHolder.SetActive(true);
                maxChickensToText.text = (buildingToUpgrade.GiveAmountOf(Building.GiveType.Space) + buildingToUpgrade.LevelAmountOf(Building.GiveType.Space)).ToString();
            }

        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.Food))
        {
            levelFoodHolder.SetActive(true);
            foodToText.text = (buildingToUpgrade.GiveAmountOf(Building.GiveType.Food) + buildingToUpgrade.LevelAmountOf(Building.GiveType.Food)).ToString();
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.Water))
        {
            levelWaterHolder.SetActive(true);
            waterToText.text = (buildingToUpgrade.GiveAmountOf(Building.GiveType.Water) + buildingToUpgrade.LevelAmountOf(Building.GiveType.Water)).ToString();
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.Happiness))
        {
            levelHappinessHolder.SetActive(true);
            happinessToText.text = (buildingToUpgrade.GiveAmountOf(Building.GiveType.Happiness) + buildingToUpgrade.LevelAmountOf(Building.GiveType.Happiness)).ToString();
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.Incubation))
        {
            // Sets the cost text to the multiplier cost again, as DisplayCurrentStats does.
            costText.text = GameController.FormatNumber(buildingToUpgrade.Multiplier.MultiCurrCost);
            levelIncubatorSpeedHolder.SetActive(true);
            // Next incubation speed is Multi plus MultiIncreaseAmount, e.g. 2 + 0.5 gives 2.5.
            incubatorSpeedToText.text = (buildingToUpgrade.Multiplier.Multi + buildingToUpgrade.Multiplier.MultiIncreaseAmount).ToString();
        }
        if (buildingToUpgrade.DoesGive(Building.GiveType.EggStorage))
        {
            levelEggStorageHolder.SetActive(true);
            eggStorageToText.text = (buildingToUpgrade.GiveAmountOf(Building.GiveType.EggStorage) + buildingToUpgrade.LevelAmountOf(Building.GiveType.EggStorage)).ToString();
        }
        // Additional logic for if a maxlevelbonus can be given
        if (buildingToUpgrade.CurrLevel + 1 >= buildingToUpgrade.MaxLevel && buildingToUpgrade.GiveMaxLevelBonus)
        {
            // Reached when the coming upgrade lands on MaxLevel and the building grants a bonus,
            // e.g. CurrLevel 9 with MaxLevel 10. The bonus is added to the row matching its type.
            switch (buildingToUpgrade.MaxLevelBonus.Type)
            {
                case Building.GiveType.Space:
                    // If the regular Space row is showing, the bonus is added to current plus
                    // per-level capacity; if not, the row is turned on with current capacity plus
                    // bonus.
                    if (levelMaxChickenHolder.activeSelf)
                    {
                        maxChickensToText.text = (buildingToUpgrade.GiveAmountOf(Building.GiveType.Space) + buildingToUpgrade.LevelAmountOf(Building.GiveType.Space) + buildingToUpgrade.MaxLevelBonus.GiveAmount).ToString();
                    }
                    else
                    {
                        levelMaxChickenHolder.SetActive(true);
                        maxChickensToText.text = (buildingToUpgrade.GiveAmountOf(Building.GiveType.Space) + buildingToUpgrade.MaxLevelBonus.GiveAmount).ToString();
                    }

                    break;
                case Building.GiveType.Food:
                    // With the Food row active, the bonus stacks on the regular next value;
                    // otherwise the row is enabled showing only the bonus amount.
                    if (levelFoodHolder.activeSelf)
                    {
                        foodToText.text = (buildingToUpgrade.MaxLevelBonus.GiveAmount + buildingToUpgrade.GiveAmountOf(Building.GiveType.Food) + buildingToUpgrade.LevelAmountOf(Building.GiveType.Food)).ToString();
                    }
                    else
                    {
                        levelFoodHolder.SetActive(true);
                        foodToText.text = buildingToUpgrade.MaxLevelBonus.GiveAmount.ToString();
                    }

                    break;
                case Building.GiveType.Water:
                    // Same pattern as Food: stacked on the next value, or the bonus alone when the
                    // row was off.
                    if (levelWaterHolder.activeSelf)
                    {
                        waterToText.text = (buildingToUpgrade.MaxLevelBonus.GiveAmount + buildingToUpgrade.GiveAmountOf(Building.GiveType.Water) + buildingToUpgrade.LevelAmountOf(Building.GiveType.Water)).ToString();
                    }
                    else
                    {
                        levelWaterHolder.SetActive(true);
                        waterToText.text = buildingToUpgrade.MaxLevelBonus.GiveAmount.ToString();
                    }

                    break;
                case Building.GiveType.Happiness:
                    // Same pattern as Food for happiness.
                    if (levelHappinessHolder.activeSelf)
                    {
                        happinessToText.text = (buildingToUpgrade.MaxLevelBonus.GiveAmount + buildingToUpgrade.GiveAmountOf(Building.GiveType.Happiness) + buildingToUpgrade.LevelAmountOf(Building.GiveType.Happiness)).ToString();
                    }
                    else
                    {
                        levelHappinessHolder.SetActive(true);
                        happinessToText.text = buildingToUpgrade.MaxLevelBonus.GiveAmount.ToString();
                    }

                    break;
                case Building.GiveType.Incubation:
                    // Can't increase incubation speed
                    break;
                case Building.GiveType.EggStorage:

                    // When stacked, the sum is formatted with FormatNumberNoCash; the branch that
                    // enables the row writes the bare bonus with ToString.
                    if (levelEggStorageHolder.activeSelf)
                    {
                        eggStorageToText.text = GameController.FormatNumberNoCash(buildingToUpgrade.MaxLevelBonus.GiveAmount + buildingToUpgrade.GiveAmountOf(Building.GiveType.EggStorage) + buildingToUpgrade.LevelAmountOf(Building.GiveType.EggStorage));
                    }
                    else
                    {
                        levelEggStorageHolder.SetActive(true);
                        eggStorageToText.text = buildingToUpgrade.MaxLevelBonus.GiveAmount.ToString();
                    }

                    break;
                case Building.GiveType.Nothing:

                    break;
                case Building.GiveType.EggQuality:
                    // The normal pass has no next-level egg quality row, so this is the only place
                    // it is filled; both branches show the float bonus plus the current float
                    // amount.
                    if (levelEggQualityHolder.activeSelf)
                    {
                        eggQualityToText.text = (buildingToUpgrade.MaxLevelBonus.FloatGiveAmount + buildingToUpgrade.GiveAmountOfFloat(Building.GiveType.EggQuality)).ToString();
                    }
                    else
                    {
                        levelEggQualityHolder.SetActive(true);
                        eggQualityToText.text = (buildingToUpgrade.MaxLevelBonus.FloatGiveAmount + buildingToUpgrade.GiveAmountOfFloat(Building.GiveType.EggQuality)).ToString();
                    }

                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Shared by DisplayLevelStats before refilling, by UpdateUpgradeInfo at max level and by
    /// HidePanel.
    /// </summary>
    public void HideLevelStats()
    {
        levelDivider.SetActive(false);
        levelMaxChickenHolder.SetActive(false);
        levelFoodHolder.SetActive(false);
        levelWaterHolder.SetActive(false);
        levelHappinessHolder.SetActive(false);
        levelIncubatorSpeedHolder.SetActive(false);
        levelEggStorageHolder.SetActive(false);
        levelEggQualityHolder.SetActive(false);
    }
    public void HidePanel()
    {
        isOpen = false;
        // Only slides out when neither the shop nor the farm info panel is open; otherwise the
        // transform is passed to AddItemToPrevLerps rather than animated now.
        if (ringHandler.uIHandler.ShopPanelOpen == false && ringHandler.uIHandler.FarmInfoPanelOpen == false)
        {
            transitionManager.BeginTransition(transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false, transitionManager.LerpSpeed);
        }
        else
        {
            transitionManager.AddItemToPrevLerps(transform);
        }
        // Rows are hidden on close so the next ShowPanel starts from blank rows that the display
        // passes refill.
        currChickenHolder.SetActive(false);
        maxChickenHolder.SetActive(false);
        foodHolder.SetActive(false);
        waterHolder.SetActive(false);
        happinessHolder.SetActive(false);
        incubatorSpeedHolder.SetActive(false);
        eggStorageHolder.SetActive(false);
        eggQualityHolder.SetActive(false);
        HideLevelStats();
        // Lets the ring handler know the info panel is no longer being shown.
        ringHandler.ShowingInfoPanel = false;
    }
}
