/*
 * Lazily builds the registry of every unit that Convert can look up by name. The first read of
 * UnitsList creates the list and fills it family by family. Each family is a root unit followed by
 * derived units given as a factor of that root. AddUnit can also append a prefixed copy of a unit
 * for each Multiplier. Temperature units come last, as separate classes with their own formulas.
 * UnitTable indexes the finished list by name on its first read, and GetUnit looks names up there.
 */
using System.Collections.Generic;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.AnalysisToolPak
{
    class Units
    {
        #region fields
        /// <summary>
        /// Stays null until UnitsList's first read; AddUnit writes to it directly, so AddUnit can
        /// only run inside that initializer after the list is created.
        /// </summary>
        static List<UnitBase> _units;
        static Dictionary<string, UnitBase> unitTable = null;
        static List<UnitBase> UnitsList
        {
            get
            {
                if (_units == null)
                {
                    _units = new List<UnitBase>();

                    // Each family starts with a root, and later units in the family give their
                    // size in that root: inch is 0.0254 meters.
                    Unit meter = new Unit("m");
                    AddUnit(meter, true);
                    Unit inch = new Unit("in", 0.0254, meter);
                    AddUnit(inch, false);
                    // Foot is defined through inch.Factor, 12 · 0.0254 = 0.3048 meters.
                    Unit foot = new Unit("ft", 12 * inch.Factor, meter);
                    AddUnit(foot, false);
                    Unit yard = new Unit("yd", 0.9144000003, meter);
                    AddUnit(yard, false);
                    Unit mile = new Unit("mi", 1609.344, meter);
                    AddUnit(mile, false);
                    AddUnit(new Unit("ang", 1.0E-10, meter), false);
                    AddUnit(new Unit("Pica", 0.0003527777777778, meter), false);
                    AddUnit(new Unit("Nmi", 1852, meter), false);

                    Unit gram = new Unit("g");
                    AddUnit(gram, true);
                    AddUnit(new Unit("sg", 14593.8424189287, gram), false);
                    AddUnit(new Unit("lbm", 453.592309748811, gram), false);
                    AddUnit(new Unit("u", 1.66053100460465E-24, gram), false);
                    AddUnit(new Unit("ozm", 28.3495152079732, gram), false);

                    Unit liter = new Unit("l");
                    AddUnit(liter, true);
                    AddUnit(new Unit("tsp", 0.0049299940840071, liter), false);
                    AddUnit(new Unit("tbs", 0.0147899822520213, liter), false);
                    AddUnit(new Unit("oz", 0.0295799645040426, liter), false);
                    AddUnit(new Unit("cup", 0.236639716032341, liter), false);
                    AddUnit(new Unit("pt", 0.473279432064682, liter), false);
                    AddUnit(new Unit("qt", 0.946558864129363, liter), false);
                    AddUnit(new Unit("gal", 3.78623545651745, liter), false);
                    AddUnit(new Unit("us_pt", 0.473279432064682, liter), false);
                    AddUnit(new Unit("uk_pt", 0.568260698087162, liter), false);
                    AddUnit(new Unit("lt", 1, liter), false);

                    Unit joules = new Unit("J");
                    AddUnit(joules, true);
                    // Derived units may also receive prefixes. A prefixed copy of "cal" made from
                    // a multiplier of value v gets factor v · 4.18679484613929 in joules, because
                    // the Unit constructor multiplies through to the root.
                    AddUnit(new Unit("e", 1.000000480657E-07, joules), true);
                    AddUnit(new Unit("c", 4.18399101363672, joules), true);
                    AddUnit(new Unit("cal", 4.18679484613929, joules), true);
                    AddUnit(new Unit("eV", 1.60219000146921E-19, joules), true);
                    AddUnit(new Unit("HPh", 2684517.4131617, joules), false);
                    AddUnit(new Unit("Wh", 3599.9982055472, joules), true);
                    AddUnit(new Unit("flb", 0.0421400003236424, joules), false);
                    AddUnit(new Unit("BTU", 1055.05813786749, joules), false);

                    Unit seconds = new Unit("sec");
                    AddUnit(seconds, true);
                    AddUnit(new Unit("yr", 31557600, seconds), false);
                    AddUnit(new Unit("day", 86400, seconds), false);
                    AddUnit(new Unit("hr", 3600, seconds), false);
                    AddUnit(new Unit("mn", 60, seconds), false);

                    Unit watts = new Unit("W");
                    AddUnit(watts, true);
                    AddUnit(new Unit("HP", 745.701, watts), false);

                    Unit pascals = new Unit("Pa");
                    AddUnit(pascals, true);
                    AddUnit(new Unit("atm", 101324.996583, pascals), false);
                    AddUnit(new Unit("at", 101324.996583, pascals), false);
                    AddUnit(new Unit("1", 1, pascals), false);
                    AddUnit(new Unit("mmHg", 133.322363925, pascals), false);

                    Unit newtons = new Unit("N");
                    AddUnit(newtons, true);
                    AddUnit(new Unit("dyn", 1.0E-05, newtons), true);
                    AddUnit(new Unit("lbf", 4.448222, newtons), false);

                    Unit teslas = new Unit("T");
                    AddUnit(teslas, true);
                    Unit gauss = new Unit("ga", 0.0001, teslas);
                    AddUnit(gauss, true);

                    // These are not Unit instances, so they are added without multipliers, since
                    // AddUnit's multiplier branch casts to Unit; they convert only among
                    // themselves.
                    AddUnit(new Kelvin(), false);
                    AddUnit(new Celsius(), false);
                    AddUnit(new Farenheit(), false);
                }
                return _units;
            }
        }

        public static Dictionary<string, UnitBase> UnitTable
        {
            get
            {
                // Built once from the full list; Dictionary.Add throws on a repeated name, so
                // every unit name, prefixed forms included, must be unique across all families.
                if (unitTable == null)
                {
                    unitTable = new Dictionary<string, UnitBase>();
                    foreach (UnitBase unit in UnitsList)
                        unitTable.Add(unit.Name, unit);
                }
                return unitTable;
            }
        }
        #endregion

        private static void AddUnit(UnitBase u, bool withMultipliers)
        {
            _units.Add(u);
            // Prefixed copies are added with withMultipliers false, so prefixes never stack.
            if (withMultipliers)
                foreach (Multiplier m in Multiplier.GetAll())
                {
                    AddUnit(new Unit(m, (Unit)u), false);
                }
        }

        public static UnitBase GetUnit(string name)
        {
            UnitBase u = null;
            // TryGetValue leaves u null for an unknown name, which Convert turns into #N/A. The
            // default string comparer makes the lookup case-sensitive, so "m" and "M" differ.
            UnitTable.TryGetValue(name, out u);
            return u;
        }

    }
}
