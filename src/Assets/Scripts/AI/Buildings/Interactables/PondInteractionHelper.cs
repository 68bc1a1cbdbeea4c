/*
 * Hands out pond points in order for each chicken: currentInteractionObjectIndex walks through
 * availablePoints, and a chicken that has arrived moves on only if no other user already holds the
 * next index. Past the end of the list, GetPoint returns null.
 */
using UnityEngine;

public class PondInteractionHelper : InteractionHelperBase
{
    #region Methods
    protected override AIInteractionPoint GetPoint(ChickenAI ai)
    {
        if(ai.AtWantedLocation())
        {
            if(!CanUse(ai))
            {
                return null;
            }
            ai.currentInteractionObjectIndex++;
        }

        if(availablePoints.Count <= ai.currentInteractionObjectIndex)
        {
            return null;
        }

        return availablePoints[ai.currentInteractionObjectIndex];
    }

    private bool CanUse(ChickenAI ai)
    {
        for(int i  = 0; i < usingThisObject.Count; i ++)
        {
            if(usingThisObject[i] == ai)
            {
                continue;
            }

            // Example: a chicken at index 2 is held back while another user is at index 3.
            if(usingThisObject[i].currentInteractionObjectIndex == ai.currentInteractionObjectIndex + 1)
            {
                return false;
            }
        }

        return true;
    }
    #endregion
}
