[System.Serializable]
public class ChickenAction
{
    #region Variables
    /// <summary>
    /// Do it next time we choose, once
    /// </summary>
    public bool forceAction;

    /// <summary>
    /// Do it next time we choose, and stay in it
    /// </summary>
    public bool lockToAction;

    public ActionVariables variables = new ActionVariables();
    #endregion

    [System.Serializable]
    public class ActionVariables
    {
        /// <summary>
        /// NameID of the state
        /// </summary>
        public string name;

        /// <summary>
        /// The kind of building the state goes to (None: no building)
        /// </summary>
        public AIInteractionEnum objectReaquired;

        /// <summary>
        /// Chance (0-100) that we want to do it when we choose
        /// </summary>
        public float chanceToHappen;
    }
}
