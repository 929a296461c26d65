/*
 * Backs a configuration page where the user edits the additional fields shown in reports, using
 * commands to add, remove, edit and restore default fields. Refresh creates a new field collection
 * and subscribes to its change events. Those handlers recompute IsValid and set IsDirty, and
 * SavePage persists the collection. The view model does no editing or confirmation itself: it
 * raises an event carrying the item to edit, or an event whose Completed callback receives the
 * user's yes/no answer. Fields stays null until Refresh runs, so Refresh has to come before any
 * command or SavePage.
 */
using System;
using System.Linq;
using System.Windows.Input;
using LorroTix;
using ReportBase;
using Utils.Collections;
using WPFComponents.ConfigurationViews;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    public class ReportAdditionalFieldsConfigurationViewModel : ConfigurationViewModel, IReportAdditionalFieldsConfigurationViewModel
    {
        /// <summary>
        /// Backing collection, which Refresh replaces as a whole. Refresh also moves the change
        /// subscriptions onto the new instance.
        /// </summary>
        private AdditionalFieldsMetaData _fields;

        /// <summary>
        /// Precious data to record, to be shown in report
        /// </summary>
        public AdditionalFieldsMetaData Fields
        {
            get { return _fields; }
            set
            {
                _fields = value; 
                // Only notifies bindings that the instance changed. Change subscriptions are not
                // attached here, so an instance assigned from outside Refresh won't update IsValid
                // or IsDirty.
                OnPropertyChanged("Fields");
            }
        }

        private ActionCommand _addNewCommand;

        public ICommand AddCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command. It
                // appends a blank item; validity and dirty updates come from the collection events
                // wired in Refresh.
                return _addNewCommand ?? (_addNewCommand = new ActionCommand(() =>
                                                                                 {
                                                                                     Fields.Add(
                                                                                         new AdditionalFieldItem());
                                                                                 }));
            }
        }

        private ActionCommand<AdditionalFieldItem> _removeCommand;

        public ICommand RemoveCommand
        {
            get
            {
                // The item to remove arrives as the command parameter.
                return _removeCommand ?? (_removeCommand = new ActionCommand<AdditionalFieldItem>(
                                                                f => Fields.Remove(f)));
            }
        }

        private ActionCommand<AdditionalFieldItem> _editCommand;

        public ICommand EditCommand
        {
            get { return _editCommand ?? (_editCommand = new ActionCommand<AdditionalFieldItem>(ExecuteEditCommand)); }
        }

        /// <summary>
        /// Editing happens outside this class: the item is handed to subscribers of
        /// EditAdditionalFieldItemNotice. With no subscriber, the command does nothing.
        /// </summary>
        private void ExecuteEditCommand(AdditionalFieldItem field)
        {
            if (EditAdditionalFieldItemNotice != null)
                EditAdditionalFieldItemNotice(this, new NotificationEventArgs<AdditionalFieldItem>
                                                        {
                                                            Data = field
                                                        });
        }

        private ActionCommand _restoreCommand;

        public ICommand RestoreDefaultCommand
        {
            get { return _restoreCommand ?? (_restoreCommand = new ActionCommand(ExecuteRestoreDefaultCommand)); }
        }

        private void ExecuteRestoreDefaultCommand()
        {
            // Without a subscriber there is no confirmation and therefore no restore.
            if (ShowRestoreMessageBox != null)
            {
                ShowRestoreMessageBox(this, new IncomingNotificationEventArgs<bool>
                                                {
                                                    Completed =
                                                        (bool f) =>
                                                            {
                                                                // Completed receives the user's answer; false leaves
                                                                // the fields untouched.
                                                                if (!f) return;

                                                                // Removes from the last index down so each RemoveAt
                                                                // index stays valid; with 3 items it removes 2, then
                                                                // 1, then 0. Clearing in place keeps the Refresh
                                                                // subscriptions and the bound instance.
                                                                for (var i = Fields.Count - 1; i >= 0; i--)
                                                                {
                                                                    Fields.RemoveAt(i);
                                                                }

                                                                // Defaults are built in a temporary collection, then
                                                                // copied item by item into the live Fields.
                                                                var data = new AdditionalFieldsMetaData();

                                                                data.RestoreDefaultAdditionalFields();

                                                                foreach (var entry in data)
                                                                {
                                                                    Fields.Add(entry);
                                                                }
                                                            }
                                                });
            }
        }

        public event EventHandler<NotificationEventArgs<AdditionalFieldItem>> EditAdditionalFieldItemNotice;

        public event EventHandler<IncomingNotificationEventArgs<bool>> ShowRestoreMessageBox;

        public override void OnInit()
        {
            // The page title comes from a localized resource string.
            ViewName = Common.Resources.ResourceService.GetString("ClientConfigurationConfigurationWindowReportAdditionalFields");
            ViewIcon = "Images/ReportAdditionalFieldsPage.png";
        }

        /// <summary>
        /// propertyName is the item property that changed. A change to IsValid only recomputes
        /// validity across all items, while any other property change marks the page dirty.
        /// </summary>
        private void FieldsItemsChanged(string propertyName)
        {
            OnPropertyChanged("Fields");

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
        /// Adding or removing items affects both validity and dirtiness. All returns true on an
        /// empty list, so having no fields counts as valid.
        /// </summary>
        private void FieldsListChanged()
        {
            OnPropertyChanged("Fields");
            IsValid = Fields.All(entry => entry.IsValid);
            IsDirty = true;
        }

        /// <summary>
        /// Always reports success; an exception thrown by Save propagates to the caller.
        /// </summary>
        public override bool SavePage()
        {
            Fields.Save();
            return true;
        }

        public override void Refresh()
        {
            // Detaching stops the old collection from still driving this page's IsValid and
            // IsDirty.
            if (Fields != null)
            {
                Fields.ListChanged -= FieldsListChanged;
                Fields.ItemsChanged -= FieldsItemsChanged;
            }

            // Any unsaved edits held by the previous instance are dropped here.
            Fields = new AdditionalFieldsMetaData();

            Fields.ListChanged += FieldsListChanged;
            Fields.ItemsChanged += FieldsItemsChanged;
        }
    }
}
