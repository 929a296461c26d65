/*
 * Holds a worksheet's scenarios element: its optional current, show and sqref attributes and the
 * list of child scenario elements, read in and written back in the same order.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents scenarios defined on a worksheet.
    /// </summary>
    public class Scenarios : IOfficeXmlSerializable
    {
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (context = context.Read("scenarios"))
            {
                // Both values stay null when their attributes are absent, and WriteXml passes that
                // null straight back.
                _current = context.GetOptionalInteger("current");
                _show = context.GetOptionalInteger("show");
                _sqref = context.GetOptionalString("sqref");
                // The list is cleared first so that reading again replaces the earlier scenarios
                // instead of adding to them.
                _scenarios.Clear();
                _scenarios.AddRange(context.ReadOptionalWhile<Scenario>("scenario"));
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (context = context.Write("scenarios"))
            {
                context.SetOptionalInteger("current", _current);
                context.SetOptionalInteger("show", _show);
                context.SetOptionalString("sqref", _sqref);
                context.WriteElements<Scenario>(_scenarios);
            }
        }
        #endregion

        /// <summary>
        /// The list is readonly and only its contents change; it starts empty.
        /// </summary>
        readonly List<Scenario> _scenarios = new List<Scenario>();
        int? _current;
        int? _show;
        string _sqref;
    }
}
