/*
 * Abstract WPF content-control base for views that carry a typed controller, a title and a work
 * item. The constructor pulls the event aggregator from the service manager and fails fast when it
 * is absent; Close later uses it to publish a ViewClosedEvent. A name source, once attached, keeps
 * Title in step with its Name until Dispose detaches it. Title changes raise TitleChanged and then
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using Zalvetor.Common.Services.Infrastructure;
using Infrastructure.Events.Document;
using Microsoft.Practices.Prism.Events;
using Services.Logger;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Presentation.Core
{
  public abstract class AbstractViewContent<TController> : ContentControl, IViewContent, IDisposable, INamedView, INotifyPropertyChanged
    where TController : class, IController
  {
    /// <summary>
    /// Backs IsActivated; OnSelected sets it true and OnDeselected sets it false.
    /// </summary>
    private bool _isActivated;
    private string _title;
    private IEventAggregator _eventAggregator;

    #region Events

    public event EventHandler TitleChanged;
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion Events

    protected AbstractViewContent()
    {
      _eventAggregator = ServiceManager.Get<IEventAggregator>();
      if (_eventAggregator == null)
      {
        throw new ArgumentException("IEventAggregator is missing");
      }
    }

#region Properties

    protected bool IsDisposed { get; private set; }

    /// <summary>
    /// Only a real change is stored; a switch to true is logged with the current title, and no
    /// PropertyChanged is raised for this property.
    /// </summary>
    public bool IsActivated
    {
      get
      {
        return _isActivated;
      }
      set
      {
        if (_isActivated == value)
        {
          return;
        }
        _isActivated = value;
        if (_isActivated)
        {
          ServiceLog.Info("{0} is Activated", Title);
        }
      }
    }

    /// <summary>
    /// Visibility is held by the work item, not by this control, so WorkItem must be assigned
    /// before this is read or written.
    /// </summary>
    public bool IsVisible
    {
      get
      {
        return WorkItem.GetVisibility(this);
      }
      set
      {
        WorkItem.SetVisibility(this, value);
      }
    }

    public ImageSource Icon { get; set; }

    public string Title
    {
      get
      {
        return _title;
      }
      set
      {
        // There is no equality check, so every assignment, even of the same text, raises
        // TitleChanged and then PropertyChanged for Title.
        _title = value;
        OnTitleChanged();

        InvokePropertyChanged("Title");
      }
    }

    public TController Controller { get; protected set; }
    IController IViewContent.Controller
    {
      get
      {
        return Controller;
      }
      set
      {
        // A value that is not a TController throws InvalidCastException; null passes through and
        // clears the controller.
        Controller = (TController)value;
      }
    }

    protected INamed NameSource { get; private set; }

    public IWorkItem WorkItem { get; set; }

    public Guid Guid { get; set; }

#endregion Properties

#region Methods

    public virtual void Initialize()
    {
      // Do nothing but override
    }

    /// <summary>
    /// Title is copied once here and then refreshed by OnNameChange on each NameChanged; Dispose
    /// removes that handler again.
    /// </summary>
    public void SetNameSource(INamed named)
    {
      NameSource = named;
      Title = NameSource.Name;
      NameSource.NameChanged += OnNameChange;
    }

    public virtual Boolean Close(Boolean force)
    {
      var isClosed = false;
      // With no work item the view is still announced as closed and disposed, but false is
      // returned.
      if (null != WorkItem)
      {
        WorkItem.CloseView(this);
        isClosed = true;
      }
      // Published whether or not a work item was present, and before Dispose runs.
      _eventAggregator.GetEvent<ViewClosedEvent>().Publish(this);
      Dispose();
      return isClosed;
    }

    public virtual void OnSelected()
    {
      IsActivated = true;
    }

    public virtual void OnDeselected()
    {
      IsActivated = false;
    }

    public virtual void UpdateView() { }

    protected void OnTitleChanged()
    {
      if (null != TitleChanged)
      {
        TitleChanged(this, EventArgs.Empty);
      }
    }

    private void OnNameChange(object sender, EventArgs e)
    {
      Title = NameSource.Name;
    }

#endregion Methods

#region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      // IsDisposed turns true only after the overridable cleanup has finished.
      IsDisposed = true;

      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Only the explicit path cleans up: NameSource is unhooked and, if it is IDisposable,
      // disposed, so this view ends the life of the name source it was given.
      if (!disposing)
      {
        return;
      }
      if (null != NameSource)
      {
        NameSource.NameChanged -= OnNameChange;
        var disposableNameSource = NameSource as IDisposable;
        if (null != disposableNameSource)
        {
          disposableNameSource.Dispose();
        }
      }
    }

#endregion IDisposable Members

#region INotifyPropertyChanged Members

    public void InvokePropertyChanged(string propertyName)
    {
      if (null != PropertyChanged)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

#endregion INotifyPropertyChanged Members
  }
}
