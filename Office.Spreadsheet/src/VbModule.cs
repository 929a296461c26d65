namespace Office.Spreadsheet {
    /// <summary>
    /// Sheet for a macro module. It keeps no content of its own.
    /// </summary>
    internal class VbModule : Sheet {
        public VbModule(Workbook wb, SheetInfo info)
            : base(wb, info) {
        }

        internal override System.Collections.Generic.IEnumerable<CustomSheetView> GetCustomSheetViews() {
            yield break;
        }

        /// <summary>
        /// A module sheet is stored as a macro sheet part.
        /// </summary>
        internal override string UriPrefix {
            get { return "/xl/macrosheets/sheet"; }
        }

        internal override string ContentType {
            get { return "application/vnd.ms-excel.macrosheet+xml"; }
        }

        internal override string RelationshipType {
            get { return "http://schemas.microsoft.com/office/2006/relationships/xlMacrosheet"; }
        }

        /// <summary>
        /// The sheet holds nothing this model keeps, so its element is read past.
        /// </summary>
        internal override void ReadXmlCore(Office.Core.Serialization.ReadContext context) {
            context.WarnIf(context.ReaderLocalName);
        }

        internal override void WriteXmlCore(Office.Core.Serialization.WriteContext context) {
            using (var c = context.Write("macrosheet")) {
                using (c.Write("sheetData")) {
                }
            }
        }
    }
}
