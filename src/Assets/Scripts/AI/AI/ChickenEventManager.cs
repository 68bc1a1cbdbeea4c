/*
 * Keeps this chicken's list of legendary chickens on the farm from AIManager's static events. It
 * subscribes while enabled and unsubscribes when disabled, so a disabled chicken gets no calls.
 * Each newly seen legendary makes this chicken exclaim after a random delay of up to one second.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChickenEventManager : MonoBehaviour
{
    #region Variables
    public List<LegendaryChickenAI> legendaryOnFarm = new List<LegendaryChickenAI>();

    private ChickenAI myAI;
    #endregion
    #region Methods
    private void Awake()
    {
        myAI = GetComponent<ChickenAI>();
    }

    private void OnEnable()
    {
        AIManager.NewLegendaryChicken += AIManager_NewLegendaryChicken;
        AIManager.LegendaryHasLeft += AIManager_LegendaryHasLeft;
    }

    private void OnDisable()
    {
        AIManager.NewLegendaryChicken -= AIManager_NewLegendaryChicken;
        AIManager.LegendaryHasLeft -= AIManager_LegendaryHasLeft;
    }

    /// <summary>
    /// A legendary chicken is on the farm (one that came, or one that was there when we arrived)
    /// </summary>
    public void AIManager_NewLegendaryChicken(LegendaryChickenAI ai)
    {
        // Skips itself and any already listed, so a repeated event doesn't exclaim twice.
        if (ai == myAI || legendaryOnFarm.Contains(ai))
        {
            return;
        }

        legendaryOnFarm.Add(ai);
        myAI.PlayEmote(EmoteType.Exclaim, Random.Range(0f, 1f));
    }

    private void AIManager_LegendaryHasLeft(LegendaryChickenAI ai)
    {
        legendaryOnFarm.Remove(ai);
    }
    #endregion
}
