/*
 * Models an installed application as a timeline entry with nine fields. GetUniqueFields returns a
 * five-field subset, and GetFields yields the base model's fields first and then all nine. On the
 * timeline, the timestamp falls back from PurchaseDate to DeletedDate, Name serves as the
 * description, the direction is always Unknown and there is no party.
 */
using System.Collections.Generic;
using System.Collections;
using Data.ModelAttributes;
using Utils;
using Data.Fields;
using Utils.Types;
using Common.Resources;

namespace Data.Models.ApplicationModels
{
    [Model(false)]
    public class InstalledApplication : TimeLineModel
    {
        public Field<string> Name { get; protected set; }
        public Field<string> Version { get; protected set; }
        public Field<string> Description { get; protected set; }
        public Field<string> Identifier { get; protected set; }
        public Field<string> AppGUID { get; protected set; }
        public Field<TimeStamp> PurchaseDate { get; protected set; }
        public Field<TimeStamp> DeletedDate { get; protected set; }
        public MultiField<PermissionCategory> Permissions { get; protected set; }
        public Field<string> Copyright { get; protected set; }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
           yield return new KeyValuePair<string, IField>("PurchaseDate", PurchaseDate);
           yield return new KeyValuePair<string, IField>("Name", Name);
           yield return new KeyValuePair<string, IField>("Identifier", Identifier);
           yield return new KeyValuePair<string, IField>("Version", Version);
           yield return new KeyValuePair<string, IField>("Description", Description);
        }			

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            // Inherited fields come before the application's own fields in the combined list.
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Version", Version);
            yield return new KeyValuePair<string, IField>("Description", Description);
            yield return new KeyValuePair<string, IField>("Identifier", Identifier);
            yield return new KeyValuePair<string, IField>("AppGUID", AppGUID);
            yield return new KeyValuePair<string, IField>("PurchaseDate", PurchaseDate);
            yield return new KeyValuePair<string, IField>("DeletedDate", DeletedDate);
            yield return new KeyValuePair<string, IField>("Permissions", Permissions);
            yield return new KeyValuePair<string, IField>("Copyright", Copyright);
        }			


        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                // Uses the same test as GetTimeLineFieldValue, so the field name and the value
                // agree: a null PurchaseDate.Value gives "DeletedDate".
                case TimeLineFields.TimeStamp: return this.PurchaseDate != null && this.PurchaseDate.Value != null ? "PurchaseDate" : "DeletedDate";
                case TimeLineFields.TableDescription: return "Name";
                default: return base.GetTimeLineField(field);
            }
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                // When PurchaseDate has no value, DeletedDate.Value is returned even if it is null
                // as well, and DeletedDate itself is read without a null check.
                case TimeLineFields.TimeStamp: return this.PurchaseDate != null && this.PurchaseDate.Value != null ? this.PurchaseDate.Value : this.DeletedDate.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    // Both descriptions show the raw Name value, and Name is read without a null
                    // check.
                    return this.Name.Value;
                case TimeLineFields.Direction:
                    // The direction is returned as the enum's name string rather than the enum
                    // value.
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party: return null;
                default: return base.GetTimeLineFieldValue(field);
            }
        }			
    }
}
