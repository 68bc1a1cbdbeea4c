/*
 * Queues the interaction helpers of farm buildings and the gate, then runs them one at a time
 * through the collision checker it shares with construction. A single coroutine, guarded by
 * CheckingPoints, gives each helper (points + 1) × CallsPerPoint frames of UpdateNextPoint calls.
 * It then has the helper update its point positions and drops it from the queue. While the player
 * is placing a building the coroutine waits, and a helper that was cut short starts over. When the
 * queue is empty the checker is reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractionPointManager : MonoBehaviour
{
    public static InteractionPointManager instance;

    [Tooltip("Checker calls (one a frame) given to each point: place it, let the triggers settle, read it")]
    public int CallsPerPoint = 4;

    /// <summary>
    /// True while CheckPoints runs. Callers only start the coroutine when this is false, so two
    /// never run at once.
    /// </summary>
    public bool CheckingPoints;

    // Helpers waiting for their check
    List<IInteractionHelper> helpers = new List<IInteractionHelper>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Without a ConstructionHandler, newly built buildings never get queued.
        if (ConstructionHandler.instance != null)
            ConstructionHandler.instance.OnConstruct += OnConstruct;
    }

    void OnDestroy()
    {
        if (ConstructionHandler.instance != null)
            ConstructionHandler.instance.OnConstruct -= OnConstruct;
    }

    public void BeginCheckingPoints()
    {
        List<BuildingInScene> buildings = GameController.instance.inScene;

        for (int i = 0; i < buildings.Count; i++)
        {
            Queue(buildings[i]);
        }

        if (GameController.instance.GateHelper != null && !helpers.Contains(GameController.instance.GateHelper))
        {
            helpers.Add(GameController.instance.GateHelper);
        }

        if (!CheckingPoints)
            StartCoroutine(CheckPoints());
    }

    // The building just placed is the last one on the farm
    void OnConstruct(int baseBuildingID)
    {
        List<BuildingInScene> buildings = GameController.instance.inScene;
        if (buildings.Count == 0)
            return;

        // Queue skips helpers that are already waiting, so no helper is in the list twice.
        Queue(buildings[buildings.Count - 1]);

        if (!CheckingPoints)
            StartCoroutine(CheckPoints());
    }

    void Queue(BuildingInScene building)
    {
        for (int h = 0; h < building.myHelpers.Length; h++)
        {
            if (!helpers.Contains(building.myHelpers[h]))
                helpers.Add(building.myHelpers[h]);
        }
    }

    IEnumerator CheckPoints()
    {
        CheckingPoints = true;

        //The game turns the checker on right after asking us
        yield return null;

        InteractionPointColChecker checker = ConstructionHandler.instance.interactionColChecker;

        while (helpers.Count > 0)
        {
            //The checker is shared with construction, wait until the player is done placing
            while (ConstructionHandler.instance.IsConstructing)
            {
                yield return null;
            }

            IInteractionHelper helper = helpers[0];

            //Deleted while we waited, or nothing to check
            if ((helper as Object) == null || helper.Points == null)
            {
                helpers.RemoveAt(0);
                continue;
            }

            // For example, 3 points with CallsPerPoint 4 give 16 calls, one per frame.
            int calls = (helper.Points.Length + 1) * CallsPerPoint;
            int c = 0;

            for (; c < calls && (helper as Object) != null && !ConstructionHandler.instance.IsConstructing; c++)
            {
                helper.UpdateNextPoint(checker);
                yield return null;
            }

            //The player began placing a building, go on with this one once they're done
            if (c < calls && (helper as Object) != null)
                continue;

            helpers.RemoveAt(0);

            if ((helper as Object) != null)
                helper.UpdatePointPoisitions();
        }

        checker.ResetCollisionChecker();
        CheckingPoints = false;
    }
}
