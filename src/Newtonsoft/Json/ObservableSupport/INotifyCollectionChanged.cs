namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Notifies listeners of dynamic changes, such as when items get added and removed or the whole list is refreshed.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        /// <summary>
        /// Handlers use NotifyCollectionChangedEventHandler, declared alongside
        /// NotifyCollectionChangedAction.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
