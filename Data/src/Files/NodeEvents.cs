/*
 * Event signatures for node property changes, collection changes and use, each passing the node
 * involved.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace Data.Files
{
    public delegate void NodePropertyChangedEventHandler(Node owner, PropertyChangedEventArgs e);

    public delegate void NodeCollectionChangedEventHandler(Node owner, NotifyCollectionChangedEventArgs e);

    public delegate void NodeUsedEventHandler(Node sender);
}
