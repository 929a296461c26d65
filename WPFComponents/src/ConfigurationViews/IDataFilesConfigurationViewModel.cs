using System;
using System.Collections.Generic;
using DataFilesConfig.DataSignature;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationViews
{
    /// <summary>
    /// Represents the view model for the data files configuration view.
    /// </summary>
    public interface IDataFilesConfigurationViewModel
    {
        /// <summary>
        /// Occurs when the data signature dialog should be shown.
        /// </summary>
        event EventHandler<NotificationEventArgs<ICollection<DataSignatureDescriptor>>> EditDataSignaturesNotice;
    }

    /// <summary>
    /// Represents the view model for the data signatures configuration dialog.
    /// </summary>
    public interface IDataSignaturesDialog
    {
        /// <summary>
        /// Occurs when the edit data signature dialog should be shown.
        /// </summary>
        event EventHandler<NotificationEventArgs<DataSignatureDescriptor>> EditDataSignatureNotice;
    }
}
