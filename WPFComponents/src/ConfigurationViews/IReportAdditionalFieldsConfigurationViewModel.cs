using System;
using ReportBase;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationViews
{
    /// <summary>
    /// Represents the view model for the report additional fields configuration view.
    /// </summary>
    public interface IReportAdditionalFieldsConfigurationViewModel
    {
        /// <summary>
        /// Occurs when <see cref="AdditionalFieldItem"/> should be edited.
        /// </summary>
        event EventHandler<NotificationEventArgs<AdditionalFieldItem>> EditAdditionalFieldItemNotice;

        /// <summary>
        /// Occurs when the message box should be shown
        /// </summary>
        event EventHandler<IncomingNotificationEventArgs<bool>> ShowRestoreMessageBox;
    }
}
