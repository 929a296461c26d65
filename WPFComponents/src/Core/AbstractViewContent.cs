/*
 * Serves as the base for WPF content controls that act as views paired with a typed controller
 * inside a work item. The constructor pulls the event aggregator from the service locator, and
 * Close later uses it to announce that the view is closing before disposing it. Title can follow
 * an INamed source: SetNameSource copies its name and subscribes to NameChanged, and Dispose(bool)
 * removes that subscription. Changes to Title and IsActivated are reported through
 * PropertyChanged, and Title also raises TitleChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using Zalvetor.Common.Services.Infrastructure;
using Infrastructure.Events.Document;
using Infrastructure.Events;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Services.Logger;

namespace WPFComponents.Core
{
    public abstract class AbstractViewContent<TController> : ContentControl, IViewContent where TController : class, IController
    {
        private bool _isActivated;
        private string _title;
        private readonly IEventAggregator _eventAggregator;

        public event EventHandler TitleChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        protected AbstractViewContent()
        {
            _eventAggregator = ServiceManager.Get<IEventAggregator>();

            // Throwing here makes a missing aggregator show up when the view is constructed rather
            // than at the first Close.
            if (_eventAggregator == null)
            {
                throw new ArgumentException("IEventAggregator is missing");
            }
        }

        protected bool IsDisposed{ get; private set; }

        public bool IsActivated
        {
            get { return _isActivated; }
            set
            {
                // Returning on an unchanged value keeps repeated selection callbacks from logging
                // and notifying twice; only activation is logged, not deactivation.
                if (_isActivated == value) return;

                _isActivated = value;

                if (_isActivated)
                {
                    ServiceLog.Info("{0} is Activated", Title);
                }

                InvokePropertyChanged("IsActivated");
            }
        }

        public bool IsVisible
        {
            // Visibility is stored by the work item, so WorkItem must be assigned before this
            // property is read or written.
            get { return WorkItem.GetVisibility(this); }
            set { WorkItem.SetVisibility(this, value); }
        }

        public ImageSource Icon { get; set; }

        public string Title
        {
            get { return _title; }
            set
            {
                // Unlike IsActivated, there is no equality check, so assigning the same title
                // still raises both events.
                _title = value;
                OnTitleChanged();

                InvokePropertyChanged("Title");
            }
        }

        public TController Controller { get; protected set; }

        IController IViewContent.Controller
        {
            get { return Controller; }
            // A controller that is not a TController fails the cast with InvalidCastException.
            set { Controller = (TController) value; }
        }

        protected INamed NameSource { get; private set; }
        public IWorkItem WorkItem { get; set; }

        public virtual void Initialize()
        {
        }

        public void SetNameSource(INamed named)
        {
            NameSource = named;
            // The current name is copied before subscribing, so the title is correct even if the
            // name never changes.
            Title = NameSource.Name;

            NameSource.NameChanged += OnNameChange;
        }

        public virtual bool Close(bool force)
        {
            bool closed = false;

            if (WorkItem != null)
            {
                WorkItem.CloseView(this);
                closed = true;
            }

            // The event is published and the view disposed even without a work item; the return
            // value only reports whether the work item was asked to close the view.
            _eventAggregator.GetEvent<ViewClosedEvent>().Publish(this);
            Dispose();
            return closed;
        }

        public virtual void OnSelected()
        {
            IsActivated = true;
        }

        public virtual void OnDeselected()
        {
            IsActivated = false;
        }

        public Guid Guid { get; set; }

        public virtual void UpdateView()
        {
        }

        protected void OnTitleChanged()
        {
            if (TitleChanged != null)
            {
                TitleChanged(this, EventArgs.Empty);
            }
        }

        private void OnNameChange(object sender, EventArgs e)
        {
            Title = NameSource.Name;
        }

        public void Dispose()
        {
            Dispose(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Detaching the handler stops later renames from reaching a closed view; a disposable
            // name source is disposed here too, so the view takes ownership of it.
            if (disposing && NameSource != null)
            {
                NameSource.NameChanged -= OnNameChange;
                if (NameSource is IDisposable)
                {
                    ((IDisposable) NameSource).Dispose();
                }
            }
        }

        #region Methods

        public void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
