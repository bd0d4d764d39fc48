namespace DaDB.UI
{
    using System;

    /// <summary>
    /// An action a button of a property row runs (refresh a view and the like); the value of a
    /// row of this type is shown as a button.
    /// </summary>
    [Serializable]
    public abstract class ActionDaX
    {
        /// <summary>
        /// Runs the action (the member name is the one the implementers use).
        /// </summary>
        internal abstract void Perform();

        internal void Execute() => Perform();
    }
}
