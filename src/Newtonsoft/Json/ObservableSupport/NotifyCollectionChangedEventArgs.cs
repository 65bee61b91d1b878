using System;
using System.Security.Permissions;

namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Describes the action that caused a CollectionChanged event.
    /// </summary>
    public enum NotifyCollectionChangedAction
    {
        /// <summary> One or more items were added to the collection. </summary>
        Add,

        /// <summary> One or more items were removed from the collection. </summary>
        Remove,

        /// <summary> One or more items were replaced in the collection. </summary>
        Replace,

        /// <summary> One or more items were moved within the collection. </summary>
        Move,

        /// <summary> The content of the collection changed dramatically. </summary>
        Reset,
    };

    /// <summary>
    /// Signature for handler of CollectionChanged event fired by observable collection.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler(Object sender,
        NotifyCollectionChangedEventArgs e);
}
