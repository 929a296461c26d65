/*
 * Collects formulas found while a workbook is loaded and applies them once all cells exist. The
 * Add methods queue plain formulas, shared formula definitions, cells that refer to a shared
 * formula by id, and array formulas. ResolveAll marks every worksheet among the workbook's sheets
 * as initializing and applies the queued formulas in that order. It then clears the flag and runs
 * the queued resolve actions.
 */
using Office.Spreadsheet.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Office.Spreadsheet {
    class WorkbookResolver {
        readonly Workbook _workbook;
        /// <summary>
        /// Applies only to plain formulas: when false, an equals sign is prefixed before
        /// SetFormula. Shared and array formula text always gets the prefix.
        /// </summary>
        readonly bool _equalAlreadyIncluded;

        readonly List<SimpleAction> _resolveActions = new List<SimpleAction>();

        readonly List<Pair<Cell, String>> _formulas = new List<Pair<Cell, String>>();
        readonly List<Pair<Cell, SharedFormulaKey>> _sharedFormulaRef = new List<Pair<Cell, SharedFormulaKey>>();
        /// <summary>
        /// Keyed by worksheet and id; registering the same key again replaces the earlier
        /// definition.
        /// </summary>
        readonly Dictionary<SharedFormulaKey, TempSharedFormula> _sharedFormulas = new Dictionary<SharedFormulaKey, TempSharedFormula>();
        readonly List<TempArrayFormula> _arrayFormulas = new List<TempArrayFormula>();

        public WorkbookResolver(Workbook workbook, bool equalAlreadyIncluded) {
            _workbook = workbook;
            _equalAlreadyIncluded = equalAlreadyIncluded;
        }

        internal List<SimpleAction> ResolveActions { get { return _resolveActions; } }

        List<Pair<Cell, String>> Formulas { get { return _formulas; } }

        /// <summary>
        /// Shared definitions are resolved before the references loop, because each reference reads
        /// its definition's Expression, which Resolve fills in.
        /// </summary>
        void setFormulas() {
            foreach (var pair in _formulas) {
                var formula = pair.Second;
                if (!_equalAlreadyIncluded)
                    formula = "=" + formula;


                pair.First.SetFormula(formula, false);
            }
            foreach (var v in _sharedFormulas.Values)
                v.Resolve();
            // A reference whose id was never registered on its sheet throws KeyNotFoundException.
            // When the definition produced no expression, the referring cell gets the definition
            // cell's value instead.
            foreach (var reference in _sharedFormulaRef) {
                var temp = _sharedFormulas[reference.Second];
                var sharedx = temp.Expression;
                if (sharedx != null)
                    reference.First.SetExpressionRecalc(new SharedExpressionReference(sharedx, reference.First), false);
                else
                    reference.First.Value = temp.Target.Value;
            }
            foreach (var tempArray in _arrayFormulas) {
                var range = tempArray.Range;
                range.SetArrayFormula("=" + tempArray.Formula, false);
            }
        }
        internal void AddFormula(Cell cell, String formula) {
            var pair = new Pair<Cell, String> { First = cell, Second = formula };
            Formulas.Add(pair);
        }
        internal void AddSharedFormula(Cell cell, String rangeText, String formula, int id) {
            var key = SharedFormulaKey.Create(cell.Worksheet, id);
            _sharedFormulas[key] = new TempSharedFormula(cell, rangeText, formula);
        }
        internal void AddSharedFormulaRef(Cell cell, int id) {
            var key = SharedFormulaKey.Create(cell.Worksheet, id);
            _sharedFormulaRef.Add(new Pair<Cell, SharedFormulaKey>(cell, key));
        }
        /// <summary>
        /// The same id on different worksheets stays distinct, since equality needs both the same
        /// worksheet and the same id.
        /// </summary>
        struct SharedFormulaKey {
            int id;
            Worksheet worksheet;
            internal static SharedFormulaKey Create(Worksheet ws, int id) {
                return new SharedFormulaKey { id = id, worksheet = ws };
            }
            public override int GetHashCode() { return worksheet.GetHashCode() + id.GetHashCode(); }
            public override bool Equals(object obj) { return obj is SharedFormulaKey && Equals((SharedFormulaKey)obj); }
            public bool Equals(SharedFormulaKey k) { return id == k.id && worksheet == k.worksheet; }
        }


        /// <summary>
        /// Only Worksheet sheets are flagged. The flag is cleared before the resolve actions run,
        /// so the actions see worksheets out of initializing mode.
        /// </summary>
        internal void ResolveAll() {
            foreach (var ws in _workbook.Sheets.OfType<Worksheet>())
                ws.IsInitializing = true;
            setFormulas();
            foreach (var ws in _workbook.Sheets.OfType<Worksheet>())
                ws.IsInitializing = false;
            foreach (var action in ResolveActions) action();
        }

        /// <summary>
        /// Stores the range label and text for the SetArrayFormula call in setFormulas; the label
        /// is resolved only then.
        /// </summary>
        public void AddArrayFormula(Cell cell, string reference, string text, int si) {
            var tempFormula = new TempArrayFormula(cell, reference, text);
            _arrayFormulas.Add(tempFormula);
        }

        abstract class TempFormula {
            readonly String _rangeLabel;
            protected readonly Cell _target;
            protected readonly String _text;
            protected TempFormula(Cell cell, String rangeLabel, String text) {
                _target = cell;
                _rangeLabel = rangeLabel;
                _text = text;
            }

            /// <summary>
            /// Both properties look up the label on the target's worksheet at each read, so the
            /// range must exist by the time ResolveAll runs.
            /// </summary>
            public Range Range { get { var range = _target.Worksheet.GetRange(_rangeLabel); if (range == null) { range = _target.Worksheet.GetRange(_rangeLabel); } return range; } }
            protected RangeAddress RangeAddress { get { var range = _target.Worksheet.GetRange(_rangeLabel); if (range == null) { range = _target.Worksheet.GetRange(_rangeLabel); } return range.Address; } }

            public Cell Target { get { return _target; } }
        }
        class TempArrayFormula : TempFormula {
            readonly string _formula;

            public TempArrayFormula(Cell cell, String rangeLabel, String text)
                : base(cell, rangeLabel, text) {
                _formula = text;
            }

            public String Formula { get { return _formula; } }
        }
        class TempSharedFormula : TempFormula {
            public SharedExpression Expression;

            public TempSharedFormula(Cell cell, String rangeLabel, String text)
                : base(cell, rangeLabel, text) { }

            /// <summary>
            /// Runs once per definition. The target gets the formula, and its expression is offset
            /// by the range's top-left minus the target's address, which is two rows back and zero
            /// columns for target B4 in range B2:B10. The target then points at the shared
            /// expression, as referring cells do. If SetFormula leaves no expression, Expression
            /// stays null.
            /// </summary>
            public void Resolve() {
                if (Expression == null) {
                    _target.SetFormula("=" + _text, false);
                    if (_target.Expression != null) {
                        Expression = new SharedExpression(RangeAddress, _target.Expression.Offset(RangeAddress.TopLeft - _target.Address));
                        _target.SetExpressionRecalc(new SharedExpressionReference(Expression, _target), false);
                    }
                }
            }
        }
    }
}
