/*
 * Editor for a collection of additional report fields, held in an AdditionalFieldsMetaData that
 * the XAML binds to. Both per-item property changes and collection add/remove/replace are
 * forwarded through EditorItemsChanged, so listeners hear of any edit. Per-row buttons carry their
 * AdditionalFieldItem in Tag. Remove and restore-defaults ask for a Yes/No confirmation first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;
using Utils.Collections;
using ReportBase;
using Common.Resources;


namespace WPFComponents.Reports
{
    public partial class AdditionalFieldsConfigEditor 
    {
        public AdditionalFieldsMetaData Items { get; private set; }
        public AdditionalFieldsConfigEditor()
        {
            Items = new AdditionalFieldsMetaData();
            // Both subscriptions are made before InitializeComponent, so changes made while the
            // XAML binds are also reported.
            Items.ItemsChanged += MetaDataChanged;
            Items.CollectionChanged += ItemsMetaDataChanged;
            InitializeComponent();
        }

        public event Action EditorItemsChanged;

        private void ItemsMetaDataChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnEditorItemsChanged();
        }

        private void MetaDataChanged(string propertyName)
        {
            OnEditorItemsChanged();
        }

        /// <summary>
        /// Public so callers can raise the notification themselves. It does nothing when no one has
        /// subscribed.
        /// </summary>
        public void OnEditorItemsChanged()
        {
            var handler = EditorItemsChanged;
            if (handler != null)
            {
                handler();
            }
        }

        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(ResourceService.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRemoveItemWarning"), ResourceService.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRemoveItemWarningTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                Remove(GetItem(sender));
            }
        }

        /// <summary>
        /// Assumes the sender is a Button whose Tag was bound to the row's item. Any other sender
        /// causes an invalid cast.
        /// </summary>
        private AdditionalFieldItem GetItem(object sender)
        {
            return (AdditionalFieldItem)((Button)sender).Tag;
        }

        public void Add()
        {
            Items.Add(new AdditionalFieldItem());
        }

        public void Remove(AdditionalFieldItem item)
        {
            Items.Remove(item);
        }

        public void EditOptions(AdditionalFieldItem item)
        {
            var editorWindow = new AdditionalFieldOptionsEditorWindow(item);
            // The dialog edits the item object directly, so its result is not needed here. Saved
            // changes are already in Items when ShowDialog returns.
            editorWindow.ShowDialog();
        }

        private void EditOptionsButtonClick(object sender, RoutedEventArgs e)
        {
            EditOptions(GetItem(sender));
        }

        private void AddNewButtonClick(object sender, RoutedEventArgs e)
        {
            Add();
        }

        private void RestoreDefaultClick(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(ResourceService.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRestoreDefaults"), ResourceService.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRestoreDefaultsTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {

                // Items are removed one at a time from the end, so indices stay valid and each
                // removal raises its own collection change, instead of replacing the collection
                // object the XAML is bound to.
                for (int i = Items.Count - 1; i >= 0; i--)
                {
                    Items.RemoveAt(i);
                }
                AdditionalFieldsMetaData defaultAdditionalfieldsMetaData=new AdditionalFieldsMetaData();
                // A separate collection is filled with the defaults and its items are copied in.
                // Each Add then notifies through the existing Items subscriptions.
                defaultAdditionalfieldsMetaData.RestoreDefaultAdditionalFields();
                foreach (var additionalFieldItem in defaultAdditionalfieldsMetaData)
                {
                    Items.Add(additionalFieldItem);
                }
            }
        }
    }
}
