using TMPro;
using UnityEngine;

// The small popup over a tapped chicken with its name and rarity, following it around the screen
public class ChickenInfoPopup : MonoBehaviour
{
    public Camera MainCamera;
    public RectTransform CanvasRect;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI RarityText;

    public bool ShowingInfoPopup;
    public Transform CurrentTarget;

    Vector3 popupViewportPosition;
    Vector2 popupPosition = new Vector2();

    void Update()
    {
        if (!ShowingInfoPopup)
            return;

        //Chicken went into its coop or left
        if (CurrentTarget == null || !CurrentTarget.gameObject.activeInHierarchy)
        {
            HidePopup();
            return;
        }

        FollowTarget();
    }

    public void ShowPopup(Transform target, string chickenName, Chicken.ChickenRarity rarity)
    {
        CurrentTarget = target;
        NameText.text = chickenName;
        RarityText.text = rarity + " Chook";

        ShowingInfoPopup = true;
        gameObject.SetActive(true);

        FollowTarget();
    }

    public void HidePopup()
    {
        ShowingInfoPopup = false;
        CurrentTarget = null;
        gameObject.SetActive(false);
    }

    //Put the popup over the chicken, canvas centred like the info ring
    void FollowTarget()
    {
        popupViewportPosition = MainCamera.WorldToViewportPoint(CurrentTarget.position);
        popupPosition.x = popupViewportPosition.x * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x / 2;
        popupPosition.y = popupViewportPosition.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y / 2;
        transform.localPosition = popupPosition;
    }
}
