/*
 * Models one conditional formatting rule and how it is read from and written to a cfRule element.
 * ReadRule reads the type attribute, builds the matching subclass through GetNewRule, then lets
 * that instance fill itself from the same element. ReadXml and WriteXml handle the attributes and
 * elements every rule shares, calling the ReadInner and WriteInner hooks between the shared
 * attributes and the formula elements. Subclasses supply Type, Clone and Apply. GetFormulaValue
 * turns a stored formula string into a value for a given cell. Only the Formula1 and Text setters
 * raise PropertyChanged.
 */
using System;
using Office.Core.Serialization;
using System.ComponentModel;
using Office.Spreadsheet.Parsing;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    public abstract class ConditionalFormattingRule : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        internal abstract ConditionalFormattingRule Clone();
        private ExtensionElement _extension;
        private string _formula1;
        private string _formula2;
        string formula3;
        int priority;
        bool formatRow;
        bool stopIfTrue;
        string text;
        /// <summary>
        /// Nullable so that a missing stdDev attribute stays distinct from a stored zero.
        /// </summary>
        int? stdDev;
        bool equalAverage;

        /// <summary>
        /// The type attribute is read first because it decides which subclass to create. The same
        /// open context is then handed to that instance's ReadXml, so the remaining attributes and
        /// children come from this cfRule element. The context is disposed when the using block
        /// ends, after the rule has finished reading.
        /// </summary>
        internal static ConditionalFormattingRule ReadRule(ReadContext context)
        {
            using (var readContext = context.Read("cfRule"))
            {
                var type = readContext.GetEnum<ConditionalFormattingType>("type");
                var cfRule = GetNewRule(type);
                (cfRule as IOfficeXmlSerializable).ReadXml(readContext);
                return cfRule;
            }
        }

        /// <summary>
        /// Maps each supported type to a new, empty subclass instance for ReadXml to fill.
        /// DateOccuring has no case, so it and any other unlisted value reach the
        /// NotSupportedException, which ReadRule does not catch.
        /// </summary>
        static ConditionalFormattingRule GetNewRule(ConditionalFormattingType Type)
        {
            switch (Type)
            {
                case ConditionalFormattingType.AboveAverage:
                    return new AboveAverageFormattingRule();
                case ConditionalFormattingType.BeginsWith:
                    return new BeginsWithFormattingRule();
                case ConditionalFormattingType.CellIs:
                    return new CellIsFormattingRule();
                case ConditionalFormattingType.ColorScale:
                    return new ColorScaleFormattingRule();
                case ConditionalFormattingType.ContainsBlanks:
                    return new ContainsBlankFormattingRule();
                case ConditionalFormattingType.ContainsErrors:
                    return new ContainsErrorsFormattingRule();
                case ConditionalFormattingType.ContainsText:
                    return new ContainsTextFormattingRule();
                case ConditionalFormattingType.DataBar:
                    return new DataBarFormattingRule();
                case ConditionalFormattingType.DuplicateValues:
                    return new DuplicateValuesFormattingRule();
                case ConditionalFormattingType.EndsWith:
                    return new EndsWithFormattingRule();
                case ConditionalFormattingType.Expression:
                    return new ExpressionFormattingRule();
                case ConditionalFormattingType.IconSet:
                    return new IconSetFormattingRule();
                case ConditionalFormattingType.NotContainsBlanks:
                    return new NotContainsBlanksFormattingRule();
                case ConditionalFormattingType.NotContainsErrors:
                    return new NotContainsErrorsFormattingRule();
                case ConditionalFormattingType.NotContainsText:
                    return new NotContainsTextFormattingRule();
                case ConditionalFormattingType.TimePeriod:
                    return new TimePeriodFormattingRule();
                case ConditionalFormattingType.Top10:
                    return new Top10FormattingRule();
                case ConditionalFormattingType.UniqueValues:
                    return new UniqueValuesFormattingRule();
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// ReadRule has already read type, so reading starts at priority. Optional booleans fall
        /// back to false when absent. Setting Formula1 and Text here raises PropertyChanged while
        /// loading.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            Priority = context.GetInteger("priority");
            FormatRow = context.GetOptionalBoolean("formatRow", false);
            StopIfTrue = context.GetOptionalBoolean("stopIfTrue", false);
            Text = context.GetOptionalString("text");
            this.stdDev = context.GetOptionalInteger("stdDev");
            this.equalAverage = context.GetOptionalBoolean("equalAverage", false);
            // Runs after the shared attributes and before the formula elements, so whatever a
            // subclass reads sits between those two parts.
            ReadInner(context);
            // These three reads must stay in this order: each takes the next formula element, so
            // the first one found goes to Formula1, the second to Formula2 and the third to
            // Formula3.
            Formula1 = context.ReadOptionalElementString("formula");
            Formula2 = context.ReadOptionalElementString("formula");
            this.Formula3 = context.ReadOptionalElementString("formula");
            this.Extension = context.ReadOptionalElement<ExtensionElement>("extLst");
        }

        internal virtual void ReadInner(ReadContext c)
        {
        }

        /// <summary>
        /// Mirrors ReadXml step for step so that written output reads back the same way. The type
        /// attribute comes from the subclass's Type, which ReadRule uses to choose the subclass on
        /// reading. Booleans are passed with a default of false. WriteInner output lands between
        /// the shared attributes and the formulas, matching where ReadInner reads.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var c = context.Write("cfRule"))
            {
                c.SetEnum<ConditionalFormattingType>("type", Type);
                c.SetInteger("priority", Priority);
                c.SetOptionalBoolean("formatRow", FormatRow, false);
                c.SetOptionalBoolean("stopIfTrue", StopIfTrue, false);
                c.SetOptionalString("text", Text);
                c.SetOptionalInteger("stdDev", stdDev);
                c.SetOptionalBoolean("equalAverage", EqualAverage, false);
                WriteInner(c);
                c.WriteOptionalElementString("formula", Formula1);
                c.WriteOptionalElementString("formula", Formula2);
                c.WriteOptionalElementString("formula", Formula3);
                c.WriteOptionalElement(this.Extension);
            }
        }

        internal virtual void WriteInner(WriteContext c)
        {
        }

        public ExtensionElement Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }

        internal abstract ConditionalFormattingType Type { get; }
        public string Formula1
        {
            get { return _formula1; }
            set { _formula1 = value; NotifyPropertyChanged("Formula1"); }
        }
        public string Formula2
        {
            get { return _formula2; }
            set { _formula2 = value; }
        }
        public string Formula3
        {
            get { return formula3; }
            set { formula3 = value; }
        }
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        internal bool FormatRow
        {
            get { return formatRow; }
            set { formatRow = value; }
        }
        public bool StopIfTrue
        {
            get { return stopIfTrue; }
            set { stopIfTrue = value;  }
        }
        public virtual string Text
        {
            get { return text; }
            set { text = value; NotifyPropertyChanged("Text"); }
        }

        public int? StdDev
        {
            get { return stdDev; }
            set { stdDev = value; }
        }

        public bool EqualAverage
        {
            get { return equalAverage; }
            set { equalAverage = value; }
        }

        internal abstract bool Apply(Cell cell);

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        internal virtual void ApplyRange(Range range)
        {
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name when a handler is attached; with no
        /// subscribers the call does nothing.
        /// </summary>
        internal void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Resolves a formula in three steps, and the first that succeeds gives the result. Text
        /// that double.TryParse accepts under the current culture is returned as a number, so "5"
        /// gives 5.0.
        /// </summary>
        protected object GetFormulaValue(string formula, Cell cell)
        {
            double d;
            if (double.TryParse(formula, out d))
                return d;
            // A value wrapped in double quotes is returned without them, so a quoted abc gives
            // abc. A lone quote character has length 1, fails this test and goes to the parser.
            if (formula.Length > 1 && formula.StartsWith("\"") & formula.EndsWith("\""))
                return formula.Substring(1, formula.Length - 2);
            // Anything else is parsed as an expression against the cell's worksheet and that cell,
            // in dynamic reference mode. It is then evaluated in a context built from the same
            // cell.
            ExpressionParser p = new ExpressionParser(cell.Worksheet, cell, false, CellReferenceMode.Dynamic);
            Expression exp = p.Expression(formula);
            return exp.GetValue(new CellEvaluationContext(cell));
        }
    }

    /// <summary>
    /// Defines the Conditional Formatting Condition Types
    /// </summary>
    public enum ConditionalFormattingType
    {
        Top10,
        UniqueValues,
        DuplicateValues,
        CellIs,
        BeginsWith,
        DataBar,
        ContainsBlanks,
        NotContainsBlanks,
        ContainsErrors,
        NotContainsErrors,
        ContainsText,
        NotContainsText,
        /// <summary>
        /// No GetNewRule case handles this value, so reading a rule of this type throws
        /// NotSupportedException.
        /// </summary>
        DateOccuring,
        EndsWith,
        Expression,
        AboveAverage,
        IconSet,
        ColorScale,
        TimePeriod,
    }
}
