/*
 * Handles clicks on a shop button, ignoring drags and locked buttons. An accepted click fires
 * onClick and plays UI sound 0. If buildingToBuyID is -1, it switches to the target shop panel.
 * Otherwise it tints the item panel with this button's colour, then either starts building that
 * base building after a cash check or opens the target panel for that building, and finally
 * refreshes the item panel. UnlockButton and LockButton keep the Locked flag and the lock overlay
 * in step.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ShopPanelButton : MonoBehaviour, IPointerClickHandler
{
    public UIHandler uiHandler;

    public ConstructionHandler constructionHandler;

    public ShopPanelVars.ShopPanelType toPanelType;

    public bool buyBuilding;

    public TextMeshProUGUI buildingName;
    public TextMeshProUGUI buildingCost;

    public delegate void clickDelegate();
    public event clickDelegate onClick;

    public ShopPanelButton infoButton;

    public Image buildingSprite;

    /// <summary>
    /// A value of -1 makes the button navigate between panels only; any other value indexes
    /// gameController.BaseBuildings.
    /// </summary>
    public int buildingToBuyID = -1;

    public Color thisButtonColor;

    public bool Locked = true;
    public GameObject LockedObject;
    public TextMeshProUGUI LockedText; 

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.dragging)
            return;
        

        if (Locked)
            return;
        

        // Listeners fire on every unlocked, non-drag click, even when the cash check below then
        // refuses the purchase.
        if (onClick != null)
            onClick();

        AudioManager.instance.PlayUISound(0);

        if (buildingToBuyID == -1)
        {
            uiHandler.SwitchShopPanelFromEnum(toPanelType);
        }
        else
        {
            

            uiHandler.ShopPanelVariables.itemPanel.image.color = thisButtonColor;
            if (buyBuilding)
            {
                // With too little cash, a warning is shown and the method returns before the item
                // panel refresh.
                if (constructionHandler.gameController.BaseBuildings[buildingToBuyID].CurrCost > constructionHandler.gameController.CurrentCash)
                {
                    AlertManager.instance.ActivateWarningAlert("Not Enough Cash", "You don't have enough Cash to buy this!");
                    return;
                }

                // A construction already in progress is stopped before the new one starts.
                if (constructionHandler.IsConstructing)
                    constructionHandler.StopBuilding(true);

                constructionHandler.StartBuilding(buildingToBuyID, true);
                
            }
            else
            {
                uiHandler.SwitchShopPanelFromEnum(toPanelType, buildingToBuyID);
                
            }

            uiHandler.UpdateItemPanel(buildingToBuyID);
        }
    }

    public void UnlockButton()
    {
        Locked = false;
        LockedObject.SetActive(false);
    }

    public void LockButton()
    {
        Locked = true;
        LockedObject.SetActive(true);
    }
}
