/*
 * Linear measurement unit tied to the root unit of its family, where a root refers to itself.
 * Factor is how many root units one of this unit equals. Conversion between two units with the
 * same root is value·factor/other.factor, so 1 ft (0.3048) to in (0.0254) gives 12. Units with
 * different roots give #N/A via ErrorException.
 */
using System;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.AnalysisToolPak
{
    class Unit : UnitBase
    {
        Unit ReferenceUnit;
        double factor = 1;
        public Unit(Multiplier m, Unit referenceUnit)
            : base(m.Prefix + referenceUnit.Name)
        {
            ReferenceUnit = referenceUnit;
            factor = m.Value;
            // Walks up reference links to the self-referencing root, multiplying in each factor,
            // so a prefixed unit is stored against the root.
            while (ReferenceUnit.ReferenceUnit != ReferenceUnit)
            {
                factor *= ReferenceUnit.Factor;
                ReferenceUnit = ReferenceUnit.ReferenceUnit;
            }
        }
        public Unit(string name)
            : base(name)
        {
            ReferenceUnit = this;
        }

        public Unit(string name, double factor, Unit referenceUnit)
            : base(name)
        {
            Unit realReferenceUnit = referenceUnit.ReferenceUnit;
            if (realReferenceUnit != referenceUnit)
            {
                // The given factor is in terms of referenceUnit, so it is re-expressed in root
                // units: factor 2 against foot becomes 2·0.3048 meters.
                this.factor = factor * referenceUnit.ConvertTo(1, realReferenceUnit);
                ReferenceUnit = realReferenceUnit;
            }
            else
            {
                this.factor = factor;
                ReferenceUnit = referenceUnit;
            }
        }

        public double Factor { get { return factor; } }
        public override double ConvertTo(double value, UnitBase o)
        {
            Unit other = o as Unit;
            if (other == null)
                throw new NotSupportedException();
            if (other.ReferenceUnit == ReferenceUnit)
                return value * factor / other.factor;
            else
                throw new ErrorException(Errors.NaError);
        }
    }
}
