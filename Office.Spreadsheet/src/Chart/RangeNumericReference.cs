/*
 * Supplies chart series numbers from a worksheet range. Every constructor that takes a range or
 * expression, and each SetRange overload, ends in setRange; the XML reader reaches it through a
 * delegate it queues. setRange stores the range in an InvalidRange wrapper. When the wrapper
 * resolves to a Range, it also subscribes to CellValueChanged so edits raise OnValueChanged, and
 * raises a "Values" change. NumericValues and Values walk the range's non-empty cells again on
 * each enumeration. BuildCache copies the double values into a NumericLiteral cache.
 */
using System.Collections.Generic;
using Office.Chart;
using Office.Core.Serialization;
using Office.Spreadsheet.Expressions;
using System;

namespace Office.Spreadsheet.Chart
{
    public class RangeNumericReference : Office.Chart.NumericReference
    {
        public RangeNumericReference()
        { }

        public RangeNumericReference(Range range)
        {
            if (range == null)
            {
                throw new ArgumentNullException("range");
            }

            SetRange(range);
        }

        internal RangeNumericReference(EvaluationContext context, Expression expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            setRange(new InvalidRange(context, expression));
        }

        protected override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext ns = context.Read("numRef"))
            {
                // The formula text is optional; without it only the cache and the extension are
                // read, and no range is attached.
                string f = ns.ReadOptionalElementString("f");
                Workbook workbook = context.GetData<Workbook>();
                Worksheet worksheet = context.GetData<Worksheet>();
                if (!string.IsNullOrEmpty(f))
                {
                    // Resolving the formula is queued on the WorkbookResolver instead of done now;
                    // the delegate captures the worksheet and workbook read above and prefers the
                    // worksheet as context when one exists.
                    WorkbookResolver wd = ns.GetData<WorkbookResolver>();
                    wd.ResolveActions.Add(delegate
                                              {
                                                  if (worksheet != null)
                                                      setRange(new InvalidRange(worksheet, f));
                                                  else
                                                      setRange(new InvalidRange(workbook, f));
                                              });
                }

                // When the file holds a cache, it is kept and parented to this reference.
                Cache = ns.ReadOptionalElementAs<NumericLiteral>("numCache");
                if (Cache != null)
                {
                    Cache.Parent = this;
                }
                Extension = ns.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        protected override void BuildCache()
        {
            // With no resolved range, the existing cache is left untouched.
            Range range = InvalidRange.Range;
            if (range == null)
                return;
            Cache = new NumericLiteral();
            Cache.Parent = this;
            BeginEdit();
            // Only double values enter the cache, each with the index range.GetCellIndex gives its
            // cell.
            foreach (Cell cell in range.GetNonEmptyCells())
            {
                object cellValue = cell.Value;
                if (cellValue is double)
                {
                    double valueAsDouble = (double)cellValue;
                    NumericValue numericValue = new NumericValue(this);
                    numericValue.Value = valueAsDouble;
                    numericValue.Index = range.GetCellIndex(cell);
                    Cache.AddValue(numericValue);
                }
            }
            EndEdit();
        }

        public Office.Core.Serialization.ExtensionElement Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }

        internal NumericLiteral _numCache;
        private ExtensionElement _extension;
        /// <summary>
        /// Null until one of the setRange paths runs.
        /// </summary>
        private InvalidRange InvalidRange;

        internal void SetRange(EvaluationContext context, Expression range)
        {
            setRange(new InvalidRange(context, range));
        }

        internal void SetRange(Range range)
        {
            RangeReferenceExpression rangeRef =
                new RangeReferenceExpression(range.ToReference(), range.Worksheet);
            setRange(new InvalidRange(new WorksheetEvaluationContext(range.Worksheet), rangeRef));
        }

        /// <summary>
        /// The wrapper is stored first, so Formula works even when the expression resolves to no
        /// range; the event hookup and the "Values" notice happen only for a resolved range.
        /// </summary>
        private void setRange(InvalidRange range)
        {
            InvalidRange = range;
            if (range.Range == null)
                return;
            range.Range.CellValueChanged += range_CellValueChanged;
            NotifyPropertyChanged("Values");
        }

        public override IEnumerable<NumericValue> NumericValues
        {
            get
            {
                if (InvalidRange.Range != null)
                    foreach (Cell cell in InvalidRange.Range.GetNonEmptyCells())
                    {
                        object cellValue = cell.Value;
                        // Dates are converted to doubles through the workbook's ChangeType, so
                        // date cells also yield numeric points here.
                        if (cellValue is DateTime)
                        {
                            cellValue = InvalidRange.Range.Worksheet.Workbook.ChangeType<double>(cellValue);
                        }
                        if (cellValue is double)
                        {
                            NumericValue val = new NumericValue(null);
                            // The index is the row offset plus the column offset from the top-left
                            // cell; e.g. in B2:B5 the cell B4 gets (4 - 2) + 0 = 2, its position
                            // down the column.
                            val.Index = (cell.Row.Index - InvalidRange.Range.TopLeft.Row.Index) +
                                        (cell.Column.Index - InvalidRange.Range.TopLeft.Column.Index);
                            val.Value = (double)cellValue;
                            val.Parent = this;
                            yield return val;
                        }
                    }
            }
        }

        public override sealed IEnumerable<object> Values
        {
            get
            {
                if (InvalidRange.Range != null)
                    foreach (var cell in InvalidRange.Range.GetNonEmptyCells())
                    {
                        var value = cell.Value;

                        // Unlike NumericValues, dates are not converted here: a double yields a
                        // NumericValue, a DateTime yields a DateValue with the same offset index,
                        // and other values are skipped.
                        if (value is double)
                        {
                            yield return new NumericValue(null)
                                             {
                                                 Index = (cell.Row.Index - InvalidRange.Range.TopLeft.Row.Index) +
                                                         (cell.Column.Index - InvalidRange.Range.TopLeft.Column.Index),
                                                 Value = (double) value,
                                                 Parent = this
                                             };
                        }

                        if (value is DateTime)
                        {
                            yield return new DateValue((cell.Row.Index - InvalidRange.Range.TopLeft.Row.Index) + (cell.Column.Index - InvalidRange.Range.TopLeft.Column.Index), (DateTime) value);
                        }
                        
                    }
            }
        }

        private void range_CellValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        public override string Formula
        {
            get { return InvalidRange.Formula; }
        }
    }
}
