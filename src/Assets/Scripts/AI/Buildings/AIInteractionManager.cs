using System.Collections.Generic;

public static class AIInteractionManager
{
    #region Variables
    private static Dictionary<ChickenAI, IInteractionHelper> registered = new Dictionary<ChickenAI, IInteractionHelper>();
    #endregion
    #region Methods
    /// <summary>
    /// Try to use this helper, false if it is full
    /// </summary>
    public static bool RegisterAIToHelper(IInteractionHelper helper, ChickenAI ai)
    {
        if (IsNull(helper) || ai == null)
        {
            return false;
        }

        IInteractionHelper current;
        if (registered.TryGetValue(ai, out current) && current != helper)
        {
            UnRegisterAIToHelper(current, ai);
        }

        if (!helper.RegisterAIToHelper(ai))
        {
            return false;
        }

        registered[ai] = helper;
        return true;
    }

    /// <summary>
    /// Stop using the helper (nothing happens for no helper)
    /// </summary>
    public static void UnRegisterAIToHelper(IInteractionHelper helper, ChickenAI ai)
    {
        if (ai == null)
        {
            return;
        }

        IInteractionHelper current;
        if (registered.TryGetValue(ai, out current) && (current == helper || IsNull(current)))
        {
            registered.Remove(ai);
        }

        if (IsNull(helper))
        {
            return;
        }

        helper.UnregisterAIToHelper(ai);
    }

    /// <summary>
    /// The next free point of the helper for this AI, null if there is none
    /// </summary>
    public static AIInteractionPoint GetPoint(IInteractionHelper helper, ChickenAI ai)
    {
        if (IsNull(helper))
        {
            return null;
        }

        return helper.GetPoint(ai);
    }

    /// <summary>
    /// Helpers are components: a deleted building's helper is null too
    /// </summary>
    private static bool IsNull(IInteractionHelper helper)
    {
        return helper == null || (helper as UnityEngine.Object) == null;
    }
    #endregion
}
