/*
 * Scene component of one placed building; its data lives in thisBuilding. It swaps the visible
 * level model and shows the incubating egg. Each frame it toggles the empty-resource alert for
 * draining buildings. It also turns taps into egg sales or hatching through GameController and
 * ChickenHandler.
 */
using UnityEngine;

public class BuildingInScene : MonoBehaviour
{
    public Building thisBuilding;
    public Renderer currentRenderer;
    public Transform chickenSpawnPoint;
    public bool isIncubator;
    public bool perchable;

    [Tooltip("One model per level, index = level - 1")]
    public GameObject[] LevelModels;
    [Tooltip("Incubator only: the egg shown while incubating, index = rarity (Normal, Rare, Golden)")]
    public GameObject[] EggModels;
    [Tooltip("Shown over a draining building once it is empty")]
    public GameObject ResourceAlert;

    [Tooltip("The AI helpers of this building")]
    public InteractionHelperBase[] myHelpers;

    void Update()
    {
        // ID -1 means no building data is attached, and buildings that don't drain never show the
        // alert.
        if (thisBuilding.ID == -1 || !thisBuilding.DoesDrain())
            return;

        bool empty = thisBuilding.CompletelyDrained();

        // SetActive is called only when the state actually changes.
        if (ResourceAlert.activeSelf != empty)
        {
            ResourceAlert.SetActive(empty);
        }
    }

    //Level is 0 based (CurrLevel - 1)
    public void AssignModelToLevel(int level)
    {
        // An out-of-range level is clamped, e.g. level 5 with three models shows model index 2.
        level = System.Math.Clamp(level, 0, LevelModels.Length - 1);

        for (int i = 0; i < LevelModels.Length; i++)
        {
            LevelModels[i].SetActive(i == level);
        }

        //Keep whatever material we had (selected, building...) on the new model
        Renderer newRenderer = LevelModels[level].GetComponent<Renderer>();

        // The old renderer's material is copied so highlight or build materials carry over. A
        // model without a Renderer leaves the old one as current.
        if (newRenderer != null && newRenderer != currentRenderer)
        {
            if (currentRenderer != null)
            {
                newRenderer.material = currentRenderer.material;
            }

            currentRenderer = newRenderer;
        }
    }

    public void ShowEgg(Chicken.ChickenRarity rarity)
    {
        for (int i = 0; i < EggModels.Length; i++)
        {
            // Enum order Normal, Rare, Golden gives indexes 0, 1, 2; only the matching egg stays
            // active.
            EggModels[i].SetActive(i == (int)rarity);
        }
    }

    void HideEgg()
    {
        for (int i = 0; i < EggModels.Length; i++)
        {
            EggModels[i].SetActive(false);
        }
    }

    public void HideResourceAlert()
    {
        ResourceAlert.SetActive(false);
    }

    //Sell all the eggs this coop holds
    public void TappedCollectEggs()
    {
        int eggs = thisBuilding.UsedAmountOf(Building.GiveType.EggStorage);

        AudioManager.instance.PlayUISound(0);

        // The tap sound still plays when there is nothing to sell.
        if (eggs <= 0)
            return;

        GameController.instance.SellEggs(eggs, thisBuilding.ID);
    }

    //Hatch the egg that finished incubating here
    public void TappedEgg()
    {
        if (thisBuilding.IncEggID == -1)
            return;

        // A tap on an egg that is still incubating is ignored.
        if (!ChickenHandler.instance.IncubatingEggs[thisBuilding.IncEggID].Hatched)
            return;

        ChickenAI hatched = ChickenHandler.instance.HatchEgg(this);

        // If HatchEgg returns null, the egg stays shown.
        if (hatched == null)
            return;

        HideEgg();

        GameController.instance.InfoRing.ShowHatchedEggInfo(hatched.ThisChicken, hatched);
    }
}
