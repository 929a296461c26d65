/*
 * StreetAddress is an inner model holding the parts of a postal address. GetFields reports every
 * part after the base fields, while GetUniqueFields reports only the streets, house number, city,
 * state and country. ShortFormat and FullAddress each join the parts that have content into one
 * line of text, in different orders and selections, and ToString returns FullAddress.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Data.Fields;

namespace Data.Models.ContactModels
{
    [Model(true)]
    public class StreetAddress : Model
    {
        public Field<string> Street1 { get; protected set; }
        public Field<string> Street2 { get; protected set; }
        public Field<int?> HouseNumber { get; protected set; }
        public Field<string> City { get; protected set; }
        public Field<string> State { get; protected set; }
        public Field<string> Country { get; protected set; }
        public Field<string> PostalCode { get; protected set; }
        public Field<string> POBox { get; protected set; }
        public Field<string> Neighborhood { get; protected set; }
        public Field<string> Category { get; protected set; }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields()) yield return f;

            yield return new KeyValuePair<string, IField>("Street1", Street1);
            yield return new KeyValuePair<string, IField>("Street2", Street2);
            yield return new KeyValuePair<string, IField>("HouseNumber", HouseNumber);
            yield return new KeyValuePair<string, IField>("City", City);
            yield return new KeyValuePair<string, IField>("State", State);
            yield return new KeyValuePair<string, IField>("Country", Country);
            yield return new KeyValuePair<string, IField>("PostalCode", PostalCode);
            yield return new KeyValuePair<string, IField>("POBox", POBox);
            yield return new KeyValuePair<string, IField>("Neighborhood", Neighborhood);
            yield return new KeyValuePair<string, IField>("Category", Category);
        }

        public override SelectTypes SelectType
        {
            get { return SelectTypes.Model; }
        }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Street1", Street1);
            yield return new KeyValuePair<string, IField>("Street2", Street2);
            yield return new KeyValuePair<string, IField>("HouseNumber", HouseNumber);
            yield return new KeyValuePair<string, IField>("City", City);
            yield return new KeyValuePair<string, IField>("State", State);
            yield return new KeyValuePair<string, IField>("Country", Country);
        }

        public string ShortFormat
        {
            get
            {
                // short format - house number, streets, city, state, postalcode, country
                var sb = new StringBuilder();
                // A house number of 0 is treated as absent. A present one is written first,
                // followed by a space, so 12 with Street1 "Main St" and City "Springfield" gives
                // "12 Main St, Springfield".
                if (HouseNumber.HasContent && HouseNumber.Value != 0)
                {
                    sb.AppendFormat("{0} ", HouseNumber.Value);
                }
                // Neighborhood, POBox and Category are left out of the short form. Unset or empty
                // parts are skipped, so no empty items appear between the commas.
                var l = new[] { Street1, Street2, City, State, PostalCode, Country }.Where(f => f != null && f.HasContent);
                if (l.Any())
                {
                    sb.Append(string.Join(", ", l.Select(f => f.Value)));
                }

                return sb.ToString();
            }
        }

        public string FullAddress
        {
            get
            {

                // Here the house number is its own comma-separated item after the streets, and a 0
                // that has content is kept. The earlier example gives "Main St, 12, Springfield",
                // and POBox and Category are not included.
                var fields = new ISingleField[] { Street1, Street2, HouseNumber, Neighborhood, City, PostalCode, State, Country };

                var items = fields.Where(f => f != null && f.HasContent);

                // When no part has content, the result is an empty string.
                return string.Join(", ", items.Select(f => f.Value));
            }
        }

        public override string ToString()
        {
            return FullAddress;
        }
    }
}
