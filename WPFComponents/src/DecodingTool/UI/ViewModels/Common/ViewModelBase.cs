using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    /// <summary>
    /// Base of the decoding tool's view models: property change notification, the application's
    /// event aggregator through which the tool's panes tell each other what was loaded and
    /// selected, and the designer check.
    /// </summary>
    public abstract class ViewModelBase : NotificationObject
    {
        private static readonly DependencyObject DesignModeProbe = new DependencyObject();

        /// <summary>
        /// The event aggregator registered with the ServiceManager.
        /// </summary>
        protected IEventAggregator PubSub
        {
            get { return ServiceManager.Get<IEventAggregator>(); }
        }

        /// <summary>
        /// True while the view model is built by a designer rather than by the running program.
        /// </summary>
        protected bool IsInDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(DesignModeProbe); }
        }

        /// <summary>
        /// For constructors meant for the designer only: throws when called in the running program.
        /// </summary>
        protected void VerifyDesignTime()
        {
            if (!IsInDesignMode)
            {
                throw new InvalidOperationException(GetType().Name + ": this constructor is for the designer only.");
            }
        }
    }
}
