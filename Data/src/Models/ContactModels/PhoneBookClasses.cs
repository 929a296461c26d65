using System;
using System.Collections.Generic;
using System.Text;
using Common.Resources;
using Data.Fields;
using Utils.Types;
using Data.ModelAttributes;

namespace Data.Models.ContactModels
{
    /// <summary>
    /// A contact read from the device. Records are grouped by Source and then Group. Duplicates are
    /// judged by name, source and entries only.
    /// </summary>
    [Model(false)]
    [CategorizeByProperties("Source,Group")]
    public class Contact : Model
    {

        #region Model Fields and Properties

        /// <summary>
        /// The contact's full name as shown on the device.
        /// </summary>
        public Field<string> Name { get; protected set; }

        /// <summary>
        /// A collection of Type ContactPhoto, representing the contact's profile picture.
        /// </summary>
        public MultiModelField<ContactPhoto> Photos { get; protected set; }

        /// <summary>
        /// A collection of entries containing information such as phone numbers and email addresses.
        /// </summary>
        public MultiModelField<ContactEntry> Entries { get; protected set; }

        /// <summary>
        /// A collection of notes about this contact.
        /// </summary>
        public MultiField<string> Notes { get; protected set; }

        /// <summary>
        /// A collection of Type StreetAddress.
        /// </summary>
        public MultiModelField<StreetAddress> Addresses { get; protected set; }

        /// <summary>
        /// A collection of Type Organization.
        /// </summary>
        public MultiModelField<Organization> Organizations { get; protected set; }

        /// <summary>
        /// The group this contact belongs to on the device (if any). e.g. Work, Personal, Girlfriends, Friend's... 
        /// </summary>
        public Field<string> Group { get; protected set; }

        /// <summary>
        /// Where this contact was found.
        /// </summary>
        public Field<string> Source { get; protected set; }

        public Field<ContactType> Type { get; protected set; }

        /// <summary>
        /// When this contact was last contacted on the device.
        /// </summary>
        public Field<TimeStamp> TimeContacted { get; protected set; }

        /// <summary>
        /// When this contact was added in the address book.
        /// </summary>
        public Field<TimeStamp> TimeCreated { get; protected set; }

        /// <summary>
        /// The last time this contact was modified on the device.
        /// </summary>
        public Field<TimeStamp> TimeModified { get; protected set; }

        /// <summary>
        /// The number of times this contact has been contacted.
        /// </summary>
        public Field<int?> TimesContacted { get; protected set; }

        #endregion

        #region Model entry methods

        /// <summary>
        /// Photos, notes, addresses, organizations, group, type and the time fields are left out of
        /// the duplicate key. Two contacts with the same name and source but different entries stay
        /// separate records.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Entries", Entries);
        }

        /// <summary>
        /// Retrieves all the relevant fields and values of the contact.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            // Base fields are yielded before this model's own fields.
            foreach (KeyValuePair<string, IField> f in base.GetFields())
                yield return f;
            
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Photos", Photos);
            yield return new KeyValuePair<string, IField>("Entries", Entries);
            yield return new KeyValuePair<string, IField>("Notes", Notes);
            yield return new KeyValuePair<string, IField>("Addresses", Addresses);
            yield return new KeyValuePair<string, IField>("Organizations", Organizations);
            yield return new KeyValuePair<string,IField>("Group", Group);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Type", Type);
            yield return new KeyValuePair<string, IField>("TimeContacted", TimeContacted);
            // TimeCreated is published under the key "TimeAdded". Anything that looks fields up by
            // key must use that name, not the property name.
            yield return new KeyValuePair<string, IField>("TimeAdded", TimeCreated);
            yield return new KeyValuePair<string, IField>("TimeModified", TimeModified);
            yield return new KeyValuePair<string, IField>("TimesContacted", TimesContacted);
        }

        /// <summary>
        /// IronPython calls __repr__ for repr(), so scripts see the same text as ToString.
        /// </summary>
        public override string __repr__()
        {
            return ToString();
        }

        #endregion
    }

    /// <summary>
    /// Localized display names for entry categories. As static readonly fields, they are read from
    /// ResourceService once, when the class is first used, and keep that text afterwards. Compare
    /// against these fields, not against fixed strings.
    /// </summary>
    public static class ContactCategory
    {
        public static readonly string Home = ResourceService.GetString("PhoneBookEntityHome");
        public static readonly string Car = ResourceService.GetString("PhoneBookEntityCar");
        public static readonly string Mobile = ResourceService.GetString("PhoneBookEntityMobile");
        public static readonly string Work = ResourceService.GetString("PhoneBookEntityWork");
        public static readonly string Fax = ResourceService.GetString("PhoneBookEntityFax");
        public static readonly string Other = ResourceService.GetString("PhoneBookEntityOther");
        public static readonly string General = ResourceService.GetString("PhoneBookEntityGeneral");
        public static readonly string Pager = ResourceService.GetString("PhoneBookEntityPager");
        public static readonly string Unknown = ResourceService.GetString("PhoneBookEntityUnknown");
    }

    /// <summary>
    /// Localized display names for entry domains. Like ContactCategory, they are loaded once on
    /// first use.
    /// </summary>
    public static class ContactDomain
    {
        public static readonly string Phone = ResourceService.GetString("PhoneBookEntityPhoneNumber");
        public static readonly string Email = ResourceService.GetString("PhoneBookEntityEmailAddress");
        public static readonly string StreetAddress = ResourceService.GetString("PhoneBookEntityAddress");
        public static readonly string Web = ResourceService.GetString("PhoneBookEntityWebAddress");
        public static readonly string UserID = ResourceService.GetString("PhoneBookEntityUserID");
        public static readonly string ProfilePicture = ResourceService.GetString("PhoneBookEntityProfilePicture");
    }

    /// <summary>
    /// One piece of contact data, such as a number or an address. Each subclass fixes its Domain by
    /// passing it to the constructor.
    /// </summary>
    public abstract class ContactEntry : Model
    {

        #region Model Fields and Properties

        /// <summary>
        /// The category of this contact entry e.g. Mobile, Home...
        /// </summary>
        public Field<string> Category { get; protected set; }

        /// <summary>
        /// The value of the entry e.g. a phone number or a website address, depending on the Domain field.
        /// </summary>
        public Field<string> Value { get; protected set; }

        /// <summary>
        /// The domain of the entry e.g. Email or Phone...
        /// </summary>
        public Field<string> Domain { get; protected set; }

        #endregion

        /// <summary>
        /// This body dereferences Domain, so its Field instance must already exist. Only the Model
        /// base constructor runs before this point.
        /// </summary>
        protected ContactEntry(string domain)
        {
            Domain.Value = domain;
        }

        #region Model entry methods

        /// <summary>
        /// Category and Value always form the key. Domain is added only for UserID entries. For any
        /// other entry type, two entries with equal Category and Value count as duplicates even if
        /// their Domain differs.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Category", Category);
            yield return new KeyValuePair<string, IField>("Value", Value);
            if (this is UserID)
                yield return new KeyValuePair<string, IField>("Domain", Domain);
        }

        /// <summary>
        /// Retrieves all the relevant fields and values of the contact entry.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (KeyValuePair<string, IField> f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("Category", Category);
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Domain", Domain);
        }

        /// <summary>
        /// With Domain "Phone", Category "Mobile" and Value "12345", this gives "Phone (Mobile)
        /// '12345'". With no category it gives "Phone '12345'". A null Value prints as empty
        /// quotes, because String.Format renders null arguments as empty text.
        /// </summary>
        public override string ToString()
        {
            if (!Category.HasContent)
            {
                return String.Format("{0} '{1}'", Domain.Value, Value.Value);
            }
            return String.Format("{0} ({1}) '{2}'", Domain.Value, Category.Value, Value.Value);
        }

        public override SelectTypes SelectType { get { return SelectTypes.Model; } }

        public override string __repr__()
        {
            return ToString();
        }

        #endregion
    }

}
