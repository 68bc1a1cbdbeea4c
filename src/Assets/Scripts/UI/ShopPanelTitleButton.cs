/*
 * Handles a press on the shop panel's title button by raising onClick to any subscribers and
 * playing a click, then closing the shop when CloseButton is set, or otherwise returning to the
 * default panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopPanelTitleButton : MonoBehaviour, IPointerDownHandler
{
    public UIHandler uiHandler;
    public bool CloseButton;
    public delegate void clickDelegate();

    public event clickDelegate onClick;

    public void OnPointerDown (PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick.Invoke();
        }
        AudioManager.instance.PlayUISound(0);

        if (CloseButton)
        {
            uiHandler.ToggleShop();
        }
        else
        {
            // Nothing happens if the default panel is already shown.
            if (uiHandler.ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Default)
            {
                uiHandler.SwitchShopPanel(uiHandler.ShopPanelVariables.defaultPanel);
            }
        }
    }
}
