/*
 * Presents the project's device-locations tree node as a summary element with a caption, counts,
 * an icon and a command that opens the node in the main tree. The constructor asks
 * ProjectTreeService for the project's AnalyzedData node and takes the first DeviceLocationsNode
 * child it finds. If there is none yet, it watches that node's child collection until a
 * DeviceLocations child is added. Changes to the node's "Count" are raised again as this view
 * model's own notifications so bound views refresh. Until a node is attached, the counts read zero
 * and ContainsData reads false.
 */
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Data.Store;
using Data.ViewModels;
using Infrastructure.Interfaces.Tree;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Zalvetor.Common.Services.Infrastructure;
using System;
using Infrastructure.Events.Tree;
using WPFComponents.ViewModels.Tree;
using Infrastructure;
using WPFComponents.Services.ProjectTree;


namespace WPFComponents.DataDisplay.ExtractionData
{
    public class DeviceLocationsElementViewModel : ViewModels.BaseViewModel, IModelElementViewModel
    {
        /// <summary>
        /// Null until a device-locations child is found, either in the constructor or later through
        /// the collection watcher.
        /// </summary>
        private DeviceLocationsNode _deviceLocationsNode;
        /// <summary>
        /// Kept only so the CollectionChanged handler can unsubscribe itself; it is set to null
        /// once the node has been found.
        /// </summary>
        private INotifyCollectionChanged _analyzedDataNodes;
        /// <summary>
        /// Cache for Icon, so the bitmap is loaded once and then reused.
        /// </summary>
        private BitmapSource _image;

        public DeviceLocationsElementViewModel(ModelStore modelStore)
        {
            var analyzedData = ServiceManager.Get<ProjectTreeService>().GetNode(modelStore.DataStore.ProjectState.Guid,
                                                                                 TreeNodeCategories.AnalyzedData, null);
            if (analyzedData == null)
            {
                // A missing AnalyzedData node is treated as fatal, because every other member
                // depends on that subtree.
                throw new Exception("AnalyzedData node is missing");
            }
            _analyzedDataNodes = analyzedData.Nodes as INotifyCollectionChanged;
            // The scan stops at the first DeviceLocationsNode, so any further matches are ignored.
            for (var i = 0; i < analyzedData.Nodes.Count; i++)
            {
                if (analyzedData.Nodes[i] is DeviceLocationsNode)
                {
                    _deviceLocationsNode =
                    analyzedData.Nodes[i] as DeviceLocationsNode;
                    _deviceLocationsNode.PropertyChanged += DeviceLocationNodePropertyChanged;
                    break;
                }
            }
            // It subscribes only when nothing was found and the child list can raise change
            // notifications; otherwise no later node is ever picked up.
            if ((_deviceLocationsNode == null) && (_analyzedDataNodes != null))
            {
                _analyzedDataNodes.CollectionChanged += analyzedDataNodes_CollectionChanged;
            }
            PresentDataCommand = new DelegateCommand(PresentDataCommandExecute);
        }


        /// <summary>
        /// Handler attached when the node exists at construction. It re-raises only "Count".
        /// </summary>
        private void DeviceLocationNodePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Count")
            {
                OnPropertyChanged("Count");
            }
        }
        /// <summary>
        /// Only Add actions are handled. Removals and resets leave the current node in place.
        /// </summary>
        void analyzedDataNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Once a node is attached, further additions are ignored.
                    if (_deviceLocationsNode != null)
                    {
                        break;
                    }
                    foreach (ITreeNode newItem in e.NewItems)
                    {
                        if (newItem.NodeCategory == TreeNodeCategories.DeviceLocations)
                        {
                            // On a match it attaches the node, then unsubscribes and drops the
                            // collection reference so later additions are no longer watched.
                            _deviceLocationsNode = newItem as DeviceLocationsNode;
                            _deviceLocationsNode.PropertyChanged += _deviceLocationsNode_PropertyChanged;
                            _analyzedDataNodes.CollectionChanged -= analyzedDataNodes_CollectionChanged;
                            _analyzedDataNodes = null;
                            break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handler attached when the node arrives after construction. One "Count" change refreshes
        /// every property that depends on the node.
        /// </summary>
        void _deviceLocationsNode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Count")
            {
                OnPropertyChanged("Icon");
                OnPropertyChanged("Caption");
                OnPropertyChanged("Count");
                OnPropertyChanged("DeletedCount");
                OnPropertyChanged("ContainsData");
            }
        }



        public string Caption
        {
            get
            {
                // Read from the node type rather than the instance, so the caption is available
                // even before any node exists.
                return DeviceLocationsNode.LocalizedTitle;
            }
        }

        public int Count
        {
            get
            {
                if (_deviceLocationsNode == null)
                {
                    return 0;
                }
                return _deviceLocationsNode.Count;
            }
        }

        public int DeletedCount
        {
            get
            {
                if (_deviceLocationsNode == null)
                {
                    return 0;
                }
                return _deviceLocationsNode.GetDeletedCount();
            }
        }

        public IViewModel DataPresenter
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        public ICommand PresentDataCommand { get; private set; }

        public bool ContainsData
        {
            get
            {
                if (_deviceLocationsNode == null)
                {
                    return false;
                }
                // For example, if no node has been found, this returns false, and a node whose
                // IsEmpty is true also returns false.
                return (!_deviceLocationsNode.IsEmpty);
            }
        }

        public BitmapSource Icon
        {
            get
            {
                // Any exception while loading the bitmap is swallowed. While no node is attached,
                // it returns null and tries again on the next read.
                if (_image == null)
                {
                    try
                    {
                        if (_deviceLocationsNode == null)
                        {
                            return null;
                        }
                        var bmp = new BitmapImage();
                        _image = bmp;
                        bmp.BeginInit();
                        bmp.UriSource = new Uri(_deviceLocationsNode.Image);
                        bmp.EndInit();
                        bmp.Freeze();
                    }
                    catch
                    {
                    }
                }
                return _image;
            }
        }

        public virtual string AutoName
        {
            get
            {
                return "deviceLocations";
            }
        }

        private void PresentDataCommandExecute()
        {
            var eventAggregator = ServiceManager.Get<IEventAggregator>();
            // Publishes the current node, which is still null if none has been found, for whatever
            // subscribes to MainTreeOpenEvent to open.
            eventAggregator.GetEvent<MainTreeOpenEvent>().Publish(new TreeEventArgs(_deviceLocationsNode));
        }
    }
}
