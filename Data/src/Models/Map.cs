/*
 * Model for map content, categorized by Source and flagged as having no hit fields. It lists
 * Source, ZoomLevel, Tiles and MapData after the base fields and treats all of them except MapData
 * as unique.
 */
using System.Collections.Generic;

using Data.Fields;

namespace Data.Models {
    [CategorizeByProperties("Source")]
    [Model(hasHitFields: false)]
    public class Map : Model {
        public Field<string> Source { get; protected set; }
        public Field<int> ZoomLevel { get; protected set; }
        public MultiField<string> Tiles { get; protected set; }
        /// <summary>
        /// MapData is a NodeField, unlike the Field and MultiField members, and it is the only
        /// field left out of GetUniqueFields.
        /// </summary>
        public NodeField MapData{ get; protected set; }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields() {
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("ZoomLevel", ZoomLevel);
            yield return new KeyValuePair<string, IField>("Tiles", Tiles);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields() {
            // Inherited fields are yielded first, so the four map fields always follow whatever
            // the base Model lists.
            foreach (var f in base.GetFields()) yield return f;
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("ZoomLevel", ZoomLevel);
            yield return new KeyValuePair<string, IField>("Tiles", Tiles);
            yield return new KeyValuePair<string, IField>("MapData", MapData);
        }

        public override string __repr__() {
            return this.ToString();
        }
    }
}
