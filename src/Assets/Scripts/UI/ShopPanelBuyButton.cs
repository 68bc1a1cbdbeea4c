/*
 * Handles a press on a shop item by playing a click, then either warning that cash is short or
 * starting construction of the chosen building.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopPanelBuyButton : MonoBehaviour, IPointerDownHandler
{
    public Building buildingToBuy;
    public GameController gameController;

    public ConstructionHandler constructionHandler;
	
	  public void OnPointerDown (PointerEventData eventData)
    {
        AudioManager.instance.PlayUISound(0);

        // Cost equal to the current cash still buys.
        if (gameController.BaseBuildings[buildingToBuy.ID].CurrCost > gameController.CurrentCash)
        {
            AlertManager.instance.ActivateWarningAlert("Not Enough Cash", "You don't have enough Cash to buy this!");
        }
        else { constructionHandler.StartBuilding(buildingToBuy.ID, true); }

    }
}
