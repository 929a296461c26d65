/*
 * Serializes one scenario element: ReadXml takes its name, locked, hidden, user and comment
 * attributes and then its inputCells children, and WriteXml writes the same attributes and
 * children back under the same element name. Each InputCells object handles its own XML.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    /// <summary>
    /// A scenario that can be applied to a <see cref="Worksheet"/>.
    /// </summary>
    /// <remarks>
    /// Each scenario contains a set of <see cref="InputCells"/>.
    /// </remarks>
    /// <seealso cref="Worksheet"/>
    /// <seealso cref="InputCells"/>
    class Scenario : IOfficeXmlSerializable
    {
        private string _user;
        private string _name;
        private bool _locked;
        private bool _hidden;
        private string _comment;

        /// <summary>
        /// The input cells of the scenario.
        /// </summary>
        private List<InputCells> inputCells = new List<InputCells>();

        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Every attribute is read with an optional getter; locked and hidden default to false here
        /// and are written with the same false default.
        /// </summary>
        public void ReadXml(ReadContext context)
        {
            using (var childContext = context.Read("scenario"))
            {
                _name = childContext.GetOptionalString("name");
                _locked = childContext.GetOptionalBoolean("locked", false);
                _hidden = childContext.GetOptionalBoolean("hidden", false);
                // The count attribute is read and its value dropped; the list is built from the
                // inputCells elements present, and WriteXml writes no count attribute.
                childContext.GetOptionalInteger("count");
                _user = childContext.GetOptionalString("user");
                _comment = childContext.GetOptionalString("comment");

                // Clearing first makes a repeated read replace the list rather than extend it.
                inputCells.Clear();
                inputCells.AddRange(childContext.ReadOptionalWhile<InputCells>("inputCells"));
            }

        }

        public void WriteXml(WriteContext context)
        {
            using (var childContext = context.Write("scenario"))
            {
                childContext.SetOptionalString("name", _name);
                childContext.SetOptionalBoolean("locked", _locked, false);
                childContext.SetOptionalBoolean("hidden", _hidden, false);
                childContext.SetOptionalString("user", _user);
                childContext.SetOptionalString("comment", _comment);
                // Writes each InputCells in list order, after all attributes.
                childContext.WriteElements(inputCells);
            }
        }

        #endregion
    }
}
