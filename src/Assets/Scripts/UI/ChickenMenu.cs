/*
 * Drives the chicken list menu. SortChickens collects the assigned chickens from ChickenHandler's
 * pool, orders them and writes them onto pooled list buttons. SelectChicken shows one chicken's
 * stats and puts its AI into the in-menu state, and DeselectChicken releases it when another is
 * picked or the menu closes. RehomeSelectedChicken asks the handler to send the chicken away,
 * closes the menu and points the camera at it. The OnChickenLeft event, subscribed in Start, then
 * ends rehoming, returns the camera and rebuilds the list; until then RehomingChicken blocks new
 * selections and rehomes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChickenMenu : MonoBehaviour
{
    public ChickenHandler chickenHandler;
    public GameController gameController;
    public UIHandler uiHandler;

    [Tooltip("One list entry: a Button with a TextMeshProUGUI in its children")]
    public GameObject ChickenItemPrefab;
    public Transform ChickenListHolder;

    public TextMeshProUGUI ChickenAmountText;
    public TextMeshProUGUI SelectedNameText;
    public TextMeshProUGUI SelectedInfoText;

    public bool RehomingChicken;

    public Chicken SelectedChicken;

    List<Chicken> sortedChickens = new List<Chicken>();
    List<GameObject> listItems = new List<GameObject>();
    /// <summary>
    /// The AI the menu is holding still, null when none is held.
    /// </summary>
    ChickenAI selectedAI;

    void Start()
    {
        chickenHandler.OnChickenLeft += ChickenLeft;
    }

    void OnDestroy()
    {
        chickenHandler.OnChickenLeft -= ChickenLeft;
    }

    void Update()
    {
        //Menu closed: the chicken we were looking at goes back to its business
        if (selectedAI != null && !uiHandler.ChickenMenuOpen)
        {
            DeselectChicken();
        }
    }

    //Fills the list with the farm's chickens, golden first, then rare, then by name
    public void SortChickens()
    {
        sortedChickens.Clear();

        for (int i = 0; i < chickenHandler.Chickens.Length; i++)
        {
            if (chickenHandler.Chickens[i].isAssigned)
                sortedChickens.Add(chickenHandler.Chickens[i]);
        }

        sortedChickens.Sort((Chicken x, Chicken y) =>
        {
            // Comparing y to x puts higher enum values first (Golden, Rare, Normal). Ties sort by
            // ordinal name, so uppercase letters come before lowercase.
            int byRarity = y.Rarity.CompareTo(x.Rarity);
            return byRarity != 0 ? byRarity : string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
        });

        // Buttons are pooled: only the shortfall is created here, and any spares are hidden below
        // rather than destroyed.
        while (listItems.Count < sortedChickens.Count)
        {
            GameObject item = Instantiate(ChickenItemPrefab, ChickenListHolder);
            // The index is captured per button, so button n always selects whatever chicken sits
            // at position n after the latest sort.
            int index = listItems.Count;
            item.GetComponent<Button>().onClick.AddListener(() => SelectChicken(index));
            listItems.Add(item);
        }

        for (int i = 0; i < listItems.Count; i++)
        {
            bool used = i < sortedChickens.Count;
            listItems[i].SetActive(used);

            if (used)
            {
                listItems[i].transform.GetComponentInChildren<TextMeshProUGUI>().text = sortedChickens[i].Name + " - " + sortedChickens[i].Rarity;
            }
        }

        ChickenAmountText.text = sortedChickens.Count.ToString();
    }

    //A list entry was pressed: show that chicken and hold it still
    public void SelectChicken(int index)
    {
        // An index past the current sorted list is ignored.
        if (RehomingChicken || index >= sortedChickens.Count)
            return;

        DeselectChicken();

        SelectedChicken = sortedChickens[index];

        SelectedNameText.text = SelectedChicken.Name;
        SelectedInfoText.text = string.Format("{0} Chook\nFood: {1}  Water: {2}\nHappiness: {3}\nEgg Quality: +{4}",
            SelectedChicken.Rarity, SelectedChicken.FoodNeeded, SelectedChicken.WaterNeeded, SelectedChicken.HappinessAffector, SelectedChicken.EggQuality);

        ChickenAI ai = chickenHandler.GetChickenAI(SelectedChicken);

        // An inactive chicken, such as one inside its coop, is only shown and not held.
        if (ai != null && ai.gameObject.activeInHierarchy)
        {
            selectedAI = ai;
            ai.ChickieSelectedInMenu();
        }
    }

    void DeselectChicken()
    {
        if (selectedAI != null)
        {
            // It is released only while still in the menu-selected state, so a chicken that has
            // already moved to another state isn't pulled out of it.
            if (selectedAI.currentState == ChickenSelectedInMenu.instance.NameID)
            {
                selectedAI.ChickieDeSelectedInMenu();
            }
            selectedAI = null;
        }
    }

    //Gives the selected chicken a new home: it walks out through the gate, the camera following
    public void RehomeSelectedChicken()
    {
        if (RehomingChicken || SelectedChicken == null)
            return;

        ChickenAI ai = chickenHandler.GetChickenAI(SelectedChicken);
        // This is cleared first so that Update's deselect, which runs once the menu is closed,
        // leaves the leaving chicken alone.
        selectedAI = null;

        if (!chickenHandler.SendChickenAway(SelectedChicken))
        {
            AlertManager.instance.ActivateWarningAlert("Can't Rehome", SelectedChicken.Name + " can't leave right now, try again when she is out and about!");
            return;
        }

        RehomingChicken = true;
        SelectedChicken = null;

        uiHandler.ForceChickenMenuToState(false);
        gameController.SwitchTargetCamera(true, ai.transform);
    }

    //Only one chicken leaves at a time, so the one that left is the one being rehomed
    void ChickenLeft(string chickenName)
    {
        // A chicken leaving while no rehome is pending changes neither the camera nor the list.
        if (!RehomingChicken)
            return;

        RehomingChicken = false;

        gameController.SwitchTargetCamera(false, null);
        SortChickens();
    }
}
