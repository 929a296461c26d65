/*
 * Backs the configuration page that edits the list of additional report fields held in an
 * AdditionalFieldsMetaData collection. Refresh creates that collection and subscribes to its
 * list-level and item-level change events. The handlers raise a Fields change, recompute IsValid
 * from the items and set IsDirty. The add and remove commands change the list directly. Edit and
 * restore only raise events for the view to handle, and restore waits for a yes/no answer passed
 * back through a callback. Refresh has to run before any command or SavePage, because Fields is
 * null until then.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Resources;
using ReportBase;
using Utils.Collections;
using WPFComponents.ConfigurationViews;
using WPFComponents.Utils.MVVM;

namespace Presentation.ConfigurationSettings.ViewModels
{
    public class ReportAdditionalFieldsConfigurationViewModel : ConfigurationViewModel, IReportAdditionalFieldsConfigurationViewModel
    {
        #region Private Members

        /// <summary>
        /// The collection being edited; it is null until Refresh assigns it.
        /// </summary>
        private AdditionalFieldsMetaData _fields;
        private ActionCommand _addNewCommand;
        private ActionCommand<AdditionalFieldItem> _removeCommand;
        private ActionCommand<AdditionalFieldItem> _editCommand;
        private ActionCommand _restoreCommand;
        #endregion

        #region Public Methods
        public AdditionalFieldsMetaData Fields
        {
            get { return _fields; }
            set
            {
                _fields = value;
                OnPropertyChanged("Fields");
            }
        }
        public ICommand AddCommand
        {
            get
            {
                // The command is built on the first get and cached, so every binding gets the same
                // instance. Each execution appends a blank AdditionalFieldItem.
                return _addNewCommand ?? (_addNewCommand = new ActionCommand(
                                                () =>
                                                     {
                                                         Fields.Add(new AdditionalFieldItem());
                                                     }));
            }
        }
        public ICommand RemoveCommand
        {
            get
            {
                // f is the command parameter, the item the view passes in.
                return _removeCommand ?? (_removeCommand = new ActionCommand<AdditionalFieldItem>((f) =>
                                                   {
                                                       Fields.Remove(f);
                                                   }));
            }
        }
        
        public ICommand EditCommand
        {
            get
            {
                return _editCommand ?? (_editCommand = new ActionCommand<AdditionalFieldItem>(ExecuteEditCommand));
            }
        }

        /// <summary>
        /// Only notifies: opening an editor for the field is left to whoever subscribes. With no
        /// subscriber, nothing happens.
        /// </summary>
        private void ExecuteEditCommand(AdditionalFieldItem field)
        {
            if(EditAdditionalFieldItemNotice!=null)
                EditAdditionalFieldItemNotice.Invoke(this, new NotificationEventArgs<AdditionalFieldItem>() { Data = field });
        }

        public ICommand RestoreDefaultCommand
        {
            get
            {
                return _restoreCommand ?? (_restoreCommand = new ActionCommand(() => ExecuteRestoreDefaultCommand()));
            }
        }

        private void ExecuteRestoreDefaultCommand()
        {
            if (ShowRestoreMessageBox != null)
            {
                // Completed is the callback the ShowRestoreMessageBox handler calls with the
                // user's answer. True replaces the content with the defaults; false leaves Fields
                // untouched.
                var incomingArgs = new IncomingNotificationEventArgs<bool>
                                       {
                                           Completed = b =>
                                                           {
                                                               if (b)
                                                               {
                                                                   // Items are removed from the existing collection
                                                                   // instead of assigning a new one. This keeps the
                                                                   // same instance bound and keeps the subscriptions
                                                                   // made in Refresh. Walking backwards keeps the
                                                                   // indices valid: with 3 items it removes 2, then 1,
                                                                   // then 0.
                                                                   for (int i = Fields.Count - 1; i >= 0; i--)
                                                                   {
                                                                       Fields.RemoveAt(i);
                                                                   }
                                                                   // A temporary collection used only to produce the
                                                                   // default items, which are then copied one by one
                                                                   // into Fields.
                                                                   AdditionalFieldsMetaData nfields = new AdditionalFieldsMetaData();
                                                                   nfields.RestoreDefaultAdditionalFields();
                                                                   foreach (var field in nfields)
                                                                   {
                                                                       Fields.Add(field);
                                                                   }
                                                               }
                                                           }
                                       };
                // If nothing subscribes to ShowRestoreMessageBox, restoring defaults does nothing.
                ShowRestoreMessageBox(this, incomingArgs);
            }
        }

        public override void OnInit()
        {
            ViewName = ResourceService.GetString("ClientConfigurationConfigurationWindowReportAdditionalFields");
            ViewIcon = "Images/ReportAdditionalFieldsPage.png";
        }

        /// <summary>
        /// propertyName is the item property that changed. An IsValid change only recomputes page
        /// validity, which is true only if every item is valid, and true for an empty list. Any
        /// other property marks the page dirty without revalidating.
        /// </summary>
        private void FieldsItemsChanged(string propertyName)
        {
            this.OnPropertyChanged("Fields");

            if (propertyName == "IsValid")
            {
                IsValid = Fields.All(entry => entry.IsValid);
            }
            else
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// A list change, such as an added or removed item, both revalidates and marks the page
        /// dirty.
        /// </summary>
        private void FieldsListChanged()
        {
            OnPropertyChanged("Fields");
            IsValid = Fields.All(entry => entry.IsValid);
            IsDirty = true;
        }

        public override bool SavePage()
        {
            Fields.Save();
            return true;
        }

        public override void Refresh()
        {
            // Detaching from the old collection first stops it from updating this page's IsValid
            // and IsDirty after it is replaced.
            if (Fields != null)
            {
                Fields.ListChanged -= FieldsListChanged;
                Fields.ItemsChanged -= FieldsItemsChanged;
            }
            // The Fields setter raises the Fields property change, so bindings switch to the new
            // collection.
            Fields = new AdditionalFieldsMetaData();
            Fields.ListChanged += FieldsListChanged;
            Fields.ItemsChanged += FieldsItemsChanged;
        }
        #endregion //Public Methods

        public event EventHandler<NotificationEventArgs<AdditionalFieldItem>> EditAdditionalFieldItemNotice;

        public event EventHandler<IncomingNotificationEventArgs<bool>> ShowRestoreMessageBox;
    }
}
