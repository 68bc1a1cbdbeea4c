/*
 * Handles the info panel's upgrade button for one building. Incubators using a multiplier buy a
 * speed upgrade, and other buildings buy their next level. Each upgrade happens only if cash
 * covers the cost, and the panel is refreshed afterwards.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InfoPanelButton : MonoBehaviour, IPointerClickHandler
{
    public Building buildingToUpgrade;
    public InfoPanelInterface infoPanel;
    public GameController gameController;

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioManager.instance.PlayUISound(0);

        // The click sound plays even when no building is assigned.
        if (buildingToUpgrade == null)
            return;

        //Incubators upgrade their speed (the panel shows the speed cost)
        if (buildingToUpgrade.DoesGive(Building.GiveType.Incubation) && buildingToUpgrade.Multiplier.UseMulti)
        {
            if (gameController.CurrentCash < buildingToUpgrade.Multiplier.MultiCurrCost)
            {
                AlertManager.instance.ActivateWarningAlert("Not Enough Cash", "You don't have enough Cash to upgrade this!");
                return;
            }

            gameController.UpgradeBuildingMulti(buildingToUpgrade);

            if (gameController.uiHandler.EggShopOpen)
            {
                gameController.uiHandler.UpdateIncubatorPanel(buildingToUpgrade);
            }
        }
        else
        {
            // At max level nothing is bought and the panel isn't refreshed.
            if (buildingToUpgrade.CurrLevel >= buildingToUpgrade.MaxLevel)
                return;

            if (gameController.CurrentCash < buildingToUpgrade.LevelCurrCost)
            {
                AlertManager.instance.ActivateWarningAlert("Not Enough Cash", "You don't have enough Cash to upgrade this!");
                return;
            }

            gameController.UpgradeBuilding(buildingToUpgrade);
        }

        // Reached only after a successful upgrade, so the panel shows the new cost.
        infoPanel.UpdateUpgradeInfo(buildingToUpgrade);
    }
}
