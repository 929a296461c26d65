/*
 * Turns key/value pairs into two-cell grid rows. Pair<T> stores a key and a typed element and
 * exposes the element through IPair as a plain IElement. Pair builds a StringElement from text or
 * a field, and ElementPair takes any element. PairGrid converts each IPair into a Row when it is
 * constructed or when a pair is added, and it copies the value's related fields onto that row.
 */
using System;
using System.Linq;
using Data.Fields;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Elements.Grids {
    public abstract class Pair<T> : IPair where T : IElement {
        public String Key { get; set; }
        public T Value { get; set; }

        public Pair(String key, T value) {
            Key = key;
            Value = value;
        }

        IElement IPair.Value {
            get { return Value; }
        }
    }

    public class Pair : Pair<StringElement> {
        public Pair(String key, String value) : base(key, new StringElement(value)) {
        }
        /// <summary>
        /// Each given field is attached to the value's StringElement, and PairToRow later copies
        /// these fields onto the row.
        /// </summary>
        public Pair(String key, String value, params IField[] fields) : base(key, new StringElement(value)) {
            foreach (var field in fields) {
                this.Value.RelatedFields.Add(field);
            }
        }
        public Pair(String key, ISingleField value) : base(key, new StringElement(value)) {
        }
    }

    public class ElementPair : Pair<IElement> {
        public ElementPair(String key, IElement value) : base(key, value) {
        }
    }

    public class PairGrid : Grid {
        /// <summary>
        /// With no column definitions, the key column takes .4 of the width and the value column
        /// takes .6.
        /// </summary>
        public PairGrid(params IPair[] items) : base(new ColumnDefs(.4, .6), PairsToRows(items)) {
        }

        public PairGrid(ColumnDefs defs, System.Collections.Generic.IEnumerable<IPair> items)
            : base(defs, PairsToRows(items)) { }

        public PairGrid(System.Collections.Generic.IEnumerable<IPair> items)
            : this(items.ToArray()) { }

        /// <summary>
        /// Hides Grid.Add rather than overriding it, so an Add made through a Grid-typed reference
        /// skips the pair-to-row conversion.
        /// </summary>
        public new void Add(IPair item) {
            base.Add(PairToRow(item));
        }

        private static Row[] PairsToRows(System.Collections.Generic.IEnumerable<IPair> items) {
            return items.Select(p => PairToRow(p)).ToArray();
        }

        private static Row PairToRow(IPair p) {
            Row infoRow;

            // A pair without a key puts its value in the first cell and an empty string in the
            // second. A StringElement value is also underlined, which changes the pair's own
            // element.
            if (p.Key == null) {
                if (p.Value is StringElement) {
                    ((StringElement)p.Value).Style = System.Drawing.FontStyle.Underline;
                }
                infoRow = new Row(p.Value, StringElement.Empty);
            }
            else {
                infoRow = new Row(new Strong(p.Key), p.Value);
            }

            // Fields related to the value are copied so that the row carries them too; an Image
            // value contributes none.
            foreach (var field in p.Value.GetAllRelatedFields()) {
                infoRow.RelatedFields.Add(field);
            }

            return infoRow;
        }
    }
}
