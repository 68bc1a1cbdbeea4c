/*
 * Keeps a name-and-rarity label over one chicken on screen. ShowPopup sets the target, fills the
 * text and activates the panel. Each Update then moves the panel to the target's screen position
 * until the target is destroyed or deactivated, and then the panel hides itself. HidePopup clears
 * the target before switching the panel off.
 */
using TMPro;
using UnityEngine;

public class ChickenInfoPopup : MonoBehaviour
{
    public Camera MainCamera;
    public RectTransform CanvasRect;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI RarityText;

    public bool ShowingInfoPopup;
    public Transform CurrentTarget;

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
        // The enum prints by name, e.g. "Golden Chook".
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
        Vector3 viewport = MainCamera.WorldToViewportPoint(CurrentTarget.position);
        // Viewport runs 0..1 with 0.5 at the screen centre, so x 0.75 on a 1920-wide canvas gives
        // 480 right of centre.
        transform.localPosition = new Vector2((viewport.x - 0.5f) * CanvasRect.sizeDelta.x, (viewport.y - 0.5f) * CanvasRect.sizeDelta.y);
    }
}
