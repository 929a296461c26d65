/*
 * An evaluation context that stands for no real cell. Target and worksheet are null, the offset is
 * the default value, and reading Workbook throws NotSupportedException. Creating an offset context
 * returns this same instance.
 */
using Office.Spreadsheet.Expressions;
using System;

namespace Office.Spreadsheet {
    class InvalidEvaluationContext : EvaluationContext {

        public override Cell Target {
            get { return null; }
        }
        public override CellRelativeAddress Offset {
            get { return default(CellRelativeAddress); }
        }
        public override Worksheet Worksheet {
            get { return null; }
        }
        public override Workbook Workbook {
            get { throw new NotSupportedException(); }
        }

        internal override EvaluationContext CreateOffseted(CellRelativeAddress cellRelativeAddress) {
            return this;
        }
    }
}
