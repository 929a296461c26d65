/*
 * A view model for a contact that splits its Entries field into phone, email and other collections
 * by each entry's Domain value. It handles three virtual field names, Phones, Emails and Entries,
 * which report string as their type. Each searches only its subset of contact entries and returns
 * values from its matching collection; any other name goes to the base ModelVM. Search reads the
 * model's entries directly, while GetValues reads the view-model collections built in
 * InitializeFields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Models;
using Data.Models.ContactModels;
using Utils.Search;


namespace WPFComponents.ModelPresenter
{
    public class ContactModelVM : ModelVM
    {
        public ContactModelVM(Model model)
            : base(model)
        {  
        }

        protected override void InitializeFields()
        {
            // The base fields must exist first, because the Entries field view model is read from
            // Fields below.
            base.InitializeFields();
            PhoneEntries = new CollectionVM();
            EmailsEntries = new CollectionVM();
            OtherEntries = new CollectionVM();
            // With no Data the three collections stay empty rather than null, so GetValues can
            // still enumerate them.
            if (Data == null)
            {
                return;
            }
            // The cast throws if the Entries field is not a ModelsFieldVM.
            ModelsFieldVM entries = (ModelsFieldVM) Fields["Entries"];
            
            foreach (ModelVM entry in entries.Items)
            {
                // Domain is compared by string equality with the ContactDomain constants, and any
                // entry whose domain is neither goes to OtherEntries.
                string domain = entry.Fields["Domain"].Instance.ToString();
                if (domain == ContactDomain.Phone)
                {
                    PhoneEntries.Add(entry);
                }
                else if (domain == ContactDomain.Email)
                {
                    EmailsEntries.Add(entry);
                }
                else
                {
                    OtherEntries.Add(entry);
                }
            }
            
            OnPropertyChanged("PhoneEntries");
            OnPropertyChanged("EmailsEntries");
            OnPropertyChanged("OtherEntries");
        }

        #region overrides
        public override Type GetFieldType(string fieldName)
        {
            if (fieldName == "Phones")
            {
                return typeof (string);
            }
            else if (fieldName == "Emails")
            {
                return typeof (string);
            }
            else if (fieldName == "Entries")
            {
                return typeof (string);
            }

            return base.GetFieldType(fieldName);
        }

        public override bool Search(string fieldName, string term)
        {
            var entries = Data.GetFieldByName("Entries") as Data.Fields.MultiModelField<ContactEntry>;
            IEnumerable<ContactEntry> entriesToCheck=null;
            bool matched=false;
            SearchTerm searchTerm = new SearchTerm(term, false, false);
            switch (fieldName) 
            {
                case "Phones":
                    entriesToCheck = entries.Where(
                        f => String.Compare(f.Domain.Value, ContactDomain.Phone) == 0);
                    break;
                case "Emails":
                    entriesToCheck = entries.Where(
                        f => String.Compare(f.Domain.Value, ContactDomain.Email) == 0);
                    break;
                case "Entries":
                    // Here Entries means the remainder: entries that are neither phone nor email,
                    // the same split as OtherEntries.
                    entriesToCheck = entries.Where(f => 
                        String.Compare(f.Domain.Value, ContactDomain.Phone) != 0 && 
                        String.Compare(f.Domain.Value, ContactDomain.Email) != 0);
                    break;
            }

            // entriesToCheck stays null only for names other than the three, so those fall back to
            // the base search. An empty subset yields false without consulting the base.
            if (entriesToCheck != null)
            {
                matched = entriesToCheck.SelectMany(f => f.Search(searchTerm).Matches).Any();
            }
            else 
            {
                matched = base.Search(fieldName, term);
            }
            return matched;
        }

        public override IEnumerable<T> GetValues<T>(string fieldName)
        {
            if (fieldName == "Phones")
            {
                // Collects values of type T from each entry model in the phone collection, passing
                // true through to GetFieldValuesOfType.
                return PhoneEntries.SelectMany(m => m.Data.GetFieldValuesOfType<T>(true));
            } 
            else if (fieldName == "Emails")
            {
                return EmailsEntries.SelectMany(m => m.Data.GetFieldValuesOfType<T>(true));
            } 
            else if (fieldName == "Entries")
            {
                return OtherEntries.SelectMany(m => m.Data.GetFieldValuesOfType<T>(true));
            }
            return base.GetValues<T>(fieldName);
        }

        #endregion
        /// <summary>
        /// Unlike the other two collections, this one has a public setter.
        /// </summary>
        public CollectionVM PhoneEntries
        {
            get; set; 
        }

        public CollectionVM EmailsEntries
        {
            get; protected set;
        }

        public CollectionVM OtherEntries
        {
            get; protected set;
        }
    }
}
