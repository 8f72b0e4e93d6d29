using sessioninterfaces.Collection;


namespace sessioninterfaces.Sessions
{
    /// <summary>
    /// The base class for handling session management
    /// </summary>    
    public abstract class SessionManagerBase<TClass, TCollection> : CollectionManagerBase<TClass, TCollection> 
        where TCollection : new()
    {
        /// <summary>
        /// Gets the managed domain executions collection
        /// </summary>
        public TCollection SessionCollection
        {
            // Exposes the base manager's collection; the new() constraint lets the base create it.
            get { return this.Collection; }
        }
    }
}
