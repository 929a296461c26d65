using System;
using System.Collections.Generic;
using System.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers.Base
{
    /// <summary>
    /// Menu trigger around an execute action and an optional can-execute predicate. The licence
    /// decides whether the item is shown (FeatureName must be allowed); CanReaderRun decides
    /// whether it runs in the reader edition. Registered commands are held weakly and are told to
    /// re-query through Refresh, and on every licence change.
    /// </summary>
    class BaseCommandTrigger : IMenuCommandTrigger
    {
        #region Members

        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        private readonly List<WeakReference> _listeners = new List<WeakReference>();

        #endregion

        #region C'tor

        public BaseCommandTrigger()
            : this(null)
        {
        }

        public BaseCommandTrigger(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
            CanReaderRun = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The licence feature the command needs; null or empty needs none.
        /// </summary>
        public string FeatureName { get; set; }

        public bool CanReaderRun { get; set; }

        public bool IsCheckable { get; set; }

        public virtual bool IsChecked
        {
            get { return false; }
        }

        public virtual bool IsLicenseOk
        {
            get
            {
                if (string.IsNullOrEmpty(FeatureName))
                {
                    return true;
                }
                var licenseService = ServiceManager.Get<ILicenseService>();
                return licenseService != null && licenseService.IsFeatureAllowed(FeatureName);
            }
        }

        #endregion

        #region IMenuCommandTrigger

        public virtual bool CanExecute(object parameter)
        {
            if (!CanReaderRun && WorkspaceManager.IsUFEDReader)
            {
                return false;
            }
            return _canExecute == null || _canExecute(parameter);
        }

        public virtual void Execute(object parameter)
        {
            if (_execute != null)
            {
                _execute(parameter);
            }
        }

        public void RegisterTriger(IWeakEventListener listener)
        {
            if (listener == null)
            {
                return;
            }
            lock (_listeners)
            {
                _listeners.Add(new WeakReference(listener));
            }
            var licenseService = ServiceManager.Get<ILicenseService>();
            if (licenseService != null)
            {
                licenseService.RegisterWeakEvent(listener);
            }
        }

        public void UnRegisterTriger(IWeakEventListener listener)
        {
            lock (_listeners)
            {
                _listeners.RemoveAll(r => !r.IsAlive || ReferenceEquals(r.Target, listener));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tells every live registered command to re-query this trigger; dead references go.
        /// </summary>
        protected void Refresh(EventArgs e)
        {
            var listeners = new List<IWeakEventListener>();
            lock (_listeners)
            {
                _listeners.RemoveAll(r => !r.IsAlive);
                foreach (var reference in _listeners)
                {
                    var listener = reference.Target as IWeakEventListener;
                    if (listener != null)
                    {
                        listeners.Add(listener);
                    }
                }
            }
            foreach (var listener in listeners)
            {
                listener.ReceiveWeakEvent(GetType(), this, e ?? EventArgs.Empty);
            }
        }

        #endregion
    }
}
