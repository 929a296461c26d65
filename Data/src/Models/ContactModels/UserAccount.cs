using System.Collections.Generic;
using Data.Fields;
using Utils.Types;
using Data.Models;

namespace Data.Models.ContactModels
{
    [Model(false)]
    public class UserAccount : Model
    {
        /// <summary>
        /// User lastname, firstname.
        /// </summary>
        public Field<string> Name { get; protected set; }

        /// <summary>
        /// The account username.
        /// </summary>
        public Field<string> Username { get; protected set; }

        /// <summary>
        /// account's password.
        /// </summary>
        public Field<string> Password { get; protected set; }

        /// <summary>
        /// The kind of this service user
        /// </summary>
        public Field<string> ServiceType { get; protected set; }

        /// <summary>
        /// The server address of the service
        /// </summary>
        public Field<string> ServerAddress { get; protected set; }

        /// <summary>
        /// The photos of this contact
        /// </summary>
        public MultiModelField<ContactPhoto> Photos { get; protected set; }

        /// <summary>
        /// list of entries which are bound to this contact
        /// </summary>
        public MultiModelField<ContactEntry> Entries { get; protected set; }

        /// <summary>
        /// list of notes which are bound to this contact
        /// </summary>
        public MultiField<string> Notes { get; protected set; }

        /// <summary>
        /// The addresses associated with this contact
        /// </summary>
        public MultiModelField<StreetAddress> Addresses { get; protected set; }

        /// <summary>
        /// The organizations associated with this contact
        /// </summary>
        public MultiModelField<Organization> Organizations { get; protected set; }

        /// <summary>
        /// Username, Name and ServiceType are the fields reported as unique. Password,
        /// ServerAddress and the collections are left out.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Username", Username);
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("ServiceType", ServiceType);
        }

        /// <summary>
        /// Base fields come first. Each key matches its property name, and the order differs from
        /// GetUniqueFields.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var keyValue in base.GetFields())
            {
                yield return keyValue;
            }
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Username", Username);
            yield return new KeyValuePair<string, IField>("Password", Password);
            yield return new KeyValuePair<string, IField>("ServiceType", ServiceType);
            yield return new KeyValuePair<string, IField>("ServerAddress", ServerAddress);
            yield return new KeyValuePair<string, IField>("Photos", Photos);
            yield return new KeyValuePair<string, IField>("Entries", Entries);
            yield return new KeyValuePair<string, IField>("Notes", Notes);
            yield return new KeyValuePair<string, IField>("Addresses", Addresses);
            yield return new KeyValuePair<string, IField>("Organizations", Organizations);
        }
    }
}
