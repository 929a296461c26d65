using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Services.Configuration;

namespace ReportBase
{
    /// <summary>
    /// The additional report fields of the report configuration, as an editable list. ListChanged
    /// tells of fields added or removed, ItemsChanged of a change to a field (with the property's
    /// name). Nothing reaches the configuration before Save.
    /// </summary>
    public class AdditionalFieldsMetaData : ObservableCollection<AdditionalFieldItem>
    {
        public AdditionalFieldsMetaData()
        {
            foreach (var configlet in Configuration.AddtionalFields)
            {
                Add(new AdditionalFieldItem(configlet));
            }
        }

        public event Action ListChanged;

        public event Action<string> ItemsChanged;

        private static ReportConfiguration Configuration
        {
            get { return ConfigurationService.GetSection<ReportConfiguration>(); }
        }

        /// <summary>
        /// Replaces the fields with the built-in ones.
        /// </summary>
        public void RestoreDefaultAdditionalFields()
        {
            Clear();
            foreach (var configlet in Configuration.GetDefaultAdditionalFields())
            {
                Add(new AdditionalFieldItem(configlet));
            }
        }

        /// <summary>
        /// Stores the fields, in this order, as the report configuration's additional fields.
        /// </summary>
        public void Save()
        {
            var configuration = Configuration;
            configuration.AddtionalFields.Clear();
            foreach (var item in this)
            {
                configuration.AddtionalFields.Add(item.ToConfiglet());
            }
            configuration.Save();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (AdditionalFieldItem item in e.OldItems)
                {
                    item.PropertyChanged -= ItemPropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (AdditionalFieldItem item in e.NewItems)
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }

            base.OnCollectionChanged(e);

            var handler = ListChanged;
            if (handler != null)
            {
                handler();
            }
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.PropertyChanged -= ItemPropertyChanged;
            }
            base.ClearItems();
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = ItemsChanged;
            if (handler != null)
            {
                handler(e.PropertyName);
            }
        }
    }
}
