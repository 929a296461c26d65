/*
 * Presents the project's device-locations tree node as a view-model element, with its caption,
 * counts, icon and a command that opens the node in the main tree. The constructor finds the node
 * under the project's AnalyzedData node. It then forwards the node's Count changes as change
 * notifications for both Count and DeletedCount.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Zalvetor.Common.Services.Infrastructure;
using Data.Store;
using Data.ViewModels;
using Infrastructure;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Tree;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Presentation.Services.ProjectTree;
using Presentation.ViewModels.Tree;
using WPFComponents.ViewModels;

namespace Presentation.DataDisplay.ExtractionData
{
  public class DeviceLocationsElementViewModel : BaseViewModel, IModelElementViewModel
  {
    private DeviceLocationsNode _deviceLocationsNode;
    private BitmapSource _image;

    public DeviceLocationsElementViewModel(ModelStore modelStore)
    {
      // Throws if the project tree has no AnalyzedData node.
      var analizedDataNode = ServiceManager.Get<ProjectTreeService>().GetNode(modelStore.DataStore.ProjectState.Guid, TreeNodeCategories.AnalyzedData, null);
      if (analizedDataNode == null)
      {
        throw new Exception("AnalyzedData node is missing");
      }
      // The first DeviceLocationsNode child is used, and any later ones are ignored.
      for (var j = 0; j < analizedDataNode.Nodes.Count; j++)
      {
        if (analizedDataNode.Nodes[j] is DeviceLocationsNode)
        {
          _deviceLocationsNode = analizedDataNode.Nodes[j] as DeviceLocationsNode;
          break;
        }
      }
      // Construction fails when no child of that type exists, so every instance holds a node.
      if (_deviceLocationsNode == null)
      {
        throw new Exception("Cant find DeviceLocations node");
      }
      PresentDataCommand =
        new DelegateCommand(PresentDataCommandExecute);
      _deviceLocationsNode.PropertyChanged += _deviceLocationsNode_PropertyChanged;
    }

    void _deviceLocationsNode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // DeletedCount is also derived from the node, so both values are re-read when Count changes.
      if (e.PropertyName=="Count")
      {
        OnPropertyChanged("Count");
        OnPropertyChanged("DeletedCount");
      }
    }

    public string Caption
    {
      get
      {
        return _deviceLocationsNode.Title;
      }
    }
    public int Count
    {
      get
      {
        return _deviceLocationsNode.Count;
      }
    }

    public int DeletedCount
    {
      get { return _deviceLocationsNode.GetDeletedCount(); }
    }
    /// <summary>
    /// Always returns null, and any value set is ignored.
    /// </summary>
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
        return !_deviceLocationsNode.IsEmpty;
      }
    }
    public BitmapSource Icon
    {
      get
      {
        // _image is assigned before loading starts. If loading throws, the partly set-up image
        // stays cached and the load is not retried.
        if (_image == null)
        {
          try {
            var image = new BitmapImage();
            _image = image;
            image.BeginInit();
            image.UriSource = new Uri(_deviceLocationsNode.Image);
            image.EndInit();
            // Freezing makes the bitmap read-only and usable from other threads.
            image.Freeze();
          } catch {
            // ignored
          } 
        }
        return _image;
      }
    }
    #region IModelVM
    public virtual string AutoName
    {
      get
      {
        return "deviceLocations";
      }
    }
    #endregion //IModelVM
    private void PresentDataCommandExecute()
    {
      // Publishes the node through the event aggregator's MainTreeOpenEvent so subscribers can
      // open it.
      ServiceManager.Get<IEventAggregator>().GetEvent<MainTreeOpenEvent>().
        Publish(new TreeEventArgs(_deviceLocationsNode));
    }
  }
}
