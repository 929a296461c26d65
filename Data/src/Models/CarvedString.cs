/*
 * Model for a string Value with its Source and MetaData, categorized by its Source property. All
 * three of its own fields are also its unique fields.
 */
using System.Collections.Generic;

using Data.Fields;

namespace Data.Models {
    [CategorizeByProperties("Source")]
    public class CarvedString : Model {
        public Field<string> Value { get; protected set; }
        public Field<string> Source { get; protected set; }

        public Field<string> MetaData { get; protected set; }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields() {
            // Base fields come first, so consumers see inherited entries ahead of Value, Source
            // and MetaData.
            foreach (var f in base.GetFields()) yield return f;
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("MetaData", MetaData);
        }

        /// <summary>
        /// Every own field counts here, MetaData included; Map and MobileCard instead leave some
        /// fields out of their unique subsets.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields() {
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("MetaData", MetaData);
        }

        public override string __repr__() {
            return this.ToString();
        }
    }
}
