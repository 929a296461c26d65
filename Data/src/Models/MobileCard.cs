/*
 * Model for a mobile card record with a name, description, Organization, timestamps, a Position
 * coordinate, a type, details and a barcode, categorized by Source and flagged as having no hit
 * fields. It implements ILocation and IIdentifiable. Its longitude, latitude and validity are
 * computed from the Position coordinate on each read rather than stored. Fields are listed by name
 * after the base fields, with PurchaseTime and Name as the unique subset.
 */
using System.Collections.Generic;

using Data.Fields;
using Data.Models.ContactModels;
using Data.Models.LocationModels;

using Services;
using Utils.Types;

namespace Data.Models {
    [CategorizeByProperties("Source")]
    [Model(hasHitFields: false)]
    public class MobileCard : Model, ILocation, IIdentifiable {
        public Field<string> Name { get; protected set; }
        public Field<string> Description { get; protected set; }
        public SingleModelField<Organization> Organization { get; protected set; }
        public Field<TimeStamp> PurchaseTime { get; protected set; }
        public Field<TimeStamp> ModifyTime { get; protected set; }
        public Field<TimeStamp> ActivationTime { get; protected set; }
        public Field<TimeStamp> ExpirationTime { get; protected set; }
        public SingleModelField<Coordinate> Position { get; protected set; }
        public Field<MobileCardType> Type { get; protected set; }
        public MultiField<string> Details { get; protected set; }
        public Field<string> Barcode { get; protected set; }
        public Field<string> Source { get; protected set; }
        public Field<string> PositionAddress { get; protected set; }
        /// <summary>
        /// Reads the longitude only when Position holds a Coordinate and yields null otherwise; for
        /// example, a card with no Position value gives null here and in PositionLatitude.
        /// </summary>
        public double? PositionLongitude => Position.Value != null ? Position.Value.Longitude.Value : (double?)null;
        public double? PositionLatitude => Position.Value != null ? Position.Value.Latitude.Value : (double?)null;

        /// <summary>
        /// Both derived coordinates must be non-null; a missing Position makes both null, so the
        /// location is invalid.
        /// </summary>
        public bool IsLocationValid => PositionLongitude != null && PositionLatitude != null;

        /// <summary>
        /// Only PurchaseTime and Name are unique; for example, two cards that differ only in
        /// Barcode produce the same unique pairs.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields() {
            yield return new KeyValuePair<string, IField>("PurchaseTime", PurchaseTime);
            yield return new KeyValuePair<string, IField>("Name", Name);
        }

        /// <summary>
        /// Base fields come first, then the thirteen own fields. PositionLongitude,
        /// PositionLatitude and IsLocationValid are computed properties, not fields, so they are
        /// not listed.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields() {
            foreach (var f in base.GetFields()) yield return f;
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Description", Description);
            yield return new KeyValuePair<string, IField>("Organization", Organization);
            yield return new KeyValuePair<string, IField>("PurchaseTime", PurchaseTime);
            yield return new KeyValuePair<string, IField>("ModifyTime", ModifyTime);
            yield return new KeyValuePair<string, IField>("ActivationTime", ActivationTime);
            yield return new KeyValuePair<string, IField>("ExpirationTime", ExpirationTime);
            yield return new KeyValuePair<string, IField>("Position", Position);
            yield return new KeyValuePair<string, IField>("PositionAddress", PositionAddress);
            yield return new KeyValuePair<string, IField>("Type", Type);
            yield return new KeyValuePair<string, IField>("Details", Details);
            yield return new KeyValuePair<string, IField>("Barcode", Barcode);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        /// <summary>
        /// Delegates to the inherited ToString, since this class doesn't override it.
        /// </summary>
        public override string __repr__() {
            return this.ToString();
        }
    }
}
