using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// After a save is loaded, runs the construction's interaction point checker over the points of every building on the farm
// (and the gate), one helper at a time, so each helper only offers the points that other buildings don't block
public class InteractionPointManager : MonoBehaviour
{
    public static InteractionPointManager instance;

    [Tooltip("Checker calls (one a frame) given to each point: place it, let the triggers settle, read it")]
    public int CallsPerPoint = 4;

    public bool CheckingPoints;

    void Awake()
    {
        instance = this;
    }

    public void BeginCheckingPoints()
    {
        if (CheckingPoints)
            return;

        StartCoroutine(CheckPoints());
    }

    IEnumerator CheckPoints()
    {
        CheckingPoints = true;

        //The game turns the checker on right after asking us
        yield return null;

        InteractionPointColChecker checker = ConstructionHandler.instance.interactionColChecker;

        List<IInteractionHelper> helpers = new List<IInteractionHelper>();
        List<BuildingInScene> buildings = GameController.instance.inScene;

        for (int i = 0; i < buildings.Count; i++)
        {
            for (int h = 0; h < buildings[i].myHelpers.Length; h++)
            {
                helpers.Add(buildings[i].myHelpers[h]);
            }
        }

        if (GameController.instance.GateHelper != null)
        {
            helpers.Add(GameController.instance.GateHelper);
        }

        for (int i = 0; i < helpers.Count; i++)
        {
            //The checker is shared with construction, wait until the player is done placing
            while (ConstructionHandler.instance.IsConstructing)
            {
                yield return null;
            }

            //Deleted while we waited, or nothing to check
            if (helpers[i] == null || helpers[i].thisTransform == null || helpers[i].Points == null)
                continue;

            int calls = (helpers[i].Points.Length + 1) * CallsPerPoint;

            for (int c = 0; c < calls; c++)
            {
                helpers[i].UpdateNextPoint(checker);
                yield return null;
            }

            helpers[i].UpdatePointPoisitions();
        }

        checker.ResetCollisionChecker();
        CheckingPoints = false;
    }
}
