using UnityEngine;
using UnityEngine.EventSystems;

public class EggShopButton : MonoBehaviour, IPointerClickHandler
{
    public UIHandler uiHandler;

    public Chicken.ChickenRarity EggRarity;
    public Color ButtonColor;

    //Rare and golden eggs unlock with the farm level (UIHandler.ToggleEggShop)
    public bool Unlocked = true;
    public bool BuyButton;

    public delegate void clickDelegate();
    public event clickDelegate onClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        //The tutorial turns us off while it waits for another button
        if (!enabled || eventData.dragging || !Unlocked)
            return;

        if (onClick != null)
            onClick();

        AudioManager.instance.PlayUISound(0);

        if (BuyButton)
        {
            uiHandler.BuyEgg();
        }
        else
        {
            uiHandler.SwitchEggPanel(EggRarity, ButtonColor);
        }
    }
}
