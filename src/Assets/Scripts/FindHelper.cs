using UnityEngine;

public class FindHelper
{
    // Helps with finding an object in the ObjectArray depending on tag and type of Object
    public static T FindComponentOfTypeAndTag<T>(string tag) where T : Behaviour
    {
        // Scans every loaded object of type T on each call, so avoid calling this per frame.
        Object[] foundParents = Object.FindObjectsOfType(typeof(T));

        // Go through all possible parents
        foreach (T par in foundParents)
        {
            // If parent tag matches problem
            if (par.tag == tag)
            {
                // Returns the first match; the order of the returned array is not specified.
                return par;
            }
        }
        // Null when no object of type T carries the tag.
        return null;
    }
}
