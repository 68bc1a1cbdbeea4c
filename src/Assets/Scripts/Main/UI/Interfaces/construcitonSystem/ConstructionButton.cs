using UnityEngine;
using UnityEngine.EventSystems;

public class ConstructionButton : MonoBehaviour, IPointerDownHandler
{
    public enum ButtonType { Move, Rotate, Place, Delete }

    public ConstructionHandler constructionHandler;
    public ButtonType Type;

    public delegate void clickDelegate();
    public event clickDelegate onClick;

    //Whether this button started a move or a turn, so letting go ends it
    bool holding;

    public void OnPointerDown(PointerEventData eventData)
    {
        //Off during parts of the tutorial, and only while a building is being placed or edited
        if (!enabled || !constructionHandler.IsConstructing)
            return;

        switch (Type)
        {
            case ButtonType.Move:
                //Keep the building where it is relative to the pointer while dragging
                constructionHandler.CalcMoveButtonOffset(eventData.position);
                constructionHandler.GrabbedObjectFromButton = true;
                holding = true;
                break;

            case ButtonType.Rotate:
                constructionHandler.InitialBuildingRot = constructionHandler.BuildingToRot;
                constructionHandler.Rotating = true;
                holding = true;
                break;

            case ButtonType.Place:
                AudioManager.instance.PlayUISound(0);
                if (constructionHandler.FromShop)
                {
                    constructionHandler.TryPlacing();
                }
                else
                {
                    //Editing: keeps the new spot when valid, else goes back
                    constructionHandler.StopBuildingEdit();
                }
                break;

            case ButtonType.Delete:
                AudioManager.instance.PlayUISound(0);
                if (constructionHandler.FromShop)
                {
                    //Not placed yet: just drop it
                    constructionHandler.StopBuilding(true);
                }
                else
                {
                    constructionHandler.DeleteBuilding();
                }
                break;

            default:
                break;
        }

        //Place hands the click on only once the building is down
        if (onClick != null && (Type != ButtonType.Place || !constructionHandler.IsConstructing))
            onClick();
    }

    void Update()
    {
        //Let go of the button (mouse up or no touch): stop moving or turning
        if (holding && !Input.GetMouseButton(0) && Input.touchCount == 0)
        {
            holding = false;
            constructionHandler.GrabbedObjectFromButton = false;
            constructionHandler.Rotating = false;
        }
    }
}
