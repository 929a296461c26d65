/*
 * Holds a worksheet's columns on top of DimensionCollection, taking the highest index from Column
 * and the default width from the worksheet. Writing to OOXML joins runs of adjacent, equivalent
 * custom columns into col elements with one-based min and max bounds. Reading col elements clips
 * each span to the valid index range and applies its attributes to every column in the span. A
 * GroupBuilderStack collects outline groups along the way and is closed at the end. Reading the
 * older spreadsheet format adds Column entries in order. Each entry's optional index falls back to
 * one past the previous column, and widths are converted from points to pixels.
 */
using System;
using System.Linq;
using System.Windows;
using Office.Core.Serialization;
using Office.Drawing.Internals;
using Office.Spreadsheet.Internals;
using Office.Spreadsheet.Office2003;

namespace Office.Spreadsheet
{
    public class ColumnCollection : DimensionCollection<Column>, IOfficeXmlSerializable, IOffice2003XmlSerializable
    {
        #region Constructor
        internal ColumnCollection(Worksheet worksheet) : base(worksheet) { }
        #endregion

        internal override int MaxIndex
        {
            get { return Column.MaxIndex; }
        }

        protected override double DefaultLength
        {
            get { return Worksheet.DefaultColumnWidth; }
        }

        #region Read/Write Xml

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            // The outer loop only checks whether any column is custom. On the first match it
            // writes the whole cols element and stops, so a collection with no custom column
            // writes nothing.
            foreach (var candidate in this)
            {
                if (!candidate.IsCustom)
                    continue;

                // At least one column is custom.  Write cols element.
                using (var c = context.Write("cols"))
                {
                    // col2 marks the start of the current run and col1 its latest column. They are
                    // passed to WriteColumnSegment as start and end, in that order.
                    Column col1 = null;
                    Column col2 = null;
                    foreach (var col in Enumerable.Where(this, col_ => col_.IsCustom))
                    {
                        if (col1 != null)
                        {
                            // A column joins the run only if it directly follows the run's last
                            // column and is equivalent to it. For example, equivalent custom
                            // columns at indices 2, 3 and 4 plus a custom column at 6 write min=3
                            // max=5, then min=7 max=7.
                            if (col1.Index == col.Index - 1 && col1.IsEquivalent(col))
                            {
                                col1 = col;
                            }
                            else
                            {
                                WriteColumnSegment(c, col2, col1);
                                col2 = col;
                                col1 = col;
                            }
                        }
                        else
                        {
                            col2 = col;
                            col1 = col;
                        }
                    }
                    // Writes the last open run, which the loop itself never writes.
                    if (col2 != null)
                    {
                        WriteColumnSegment(c, col2, col1);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Write a custom column segment between the specified two columns.
        /// </summary>
        /// <param name="c">WriteContext for the cols element.</param>
        /// <param name="column1">Segment start column.</param>
        /// <param name="column2">Segment end column.</param>
        private static void WriteColumnSegment(WriteContext c, Column column1, Column column2)
        {
            // Write the range.
            using (var context = c.Write("col"))
            {
                // Indexes start at zero in memory and at one in the file.
                context.SetInteger("min", column1.Index + 1);
                context.SetInteger("max", column2.Index + 1);

                // Only the first column's attributes are written. Each later column in the segment
                // passed IsEquivalent against the one before it.
                column1.WriteAttributes(context);
            }
        }


        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var c = context.Read("cols"))
            {
                // Builds outline groups as columns are read in order. The factory creates
                // ColumnGroup nodes under the worksheet's root column group.
                var groupBuilder = new GroupBuilderStack(Worksheet.RootColumnGroup, (parent, first, next) =>
                                                                                        {
                                                                                            return new ColumnGroup(parent,
                                                                                                          (Column)first,
                                                                                                          (Column)next);
                                                                                        });
                // col+
                while (c.ReaderLocalName == "col")
                {
                    using (var colContext = context.Read("col"))
                    {
                        // File bounds start at one. min is raised to at least 1 and max is capped
                        // at MaxIndex + 1, so spans outside the range are clipped. For example,
                        // min 0 with a huge max covers indices 0 through MaxIndex.
                        int min = Math.Max(colContext.GetInteger("min"), 1);
                        int max = Math.Min(colContext.GetInteger("max"), MaxIndex + 1);

                        for (int i = min; i <= max; i++)
                        {
                            // Converts back to a zero-based index. Every column in the span reads
                            // the same attribute set and reports to the same group builder.
                            var column = this[i - 1];
                            column.ReadAttributes(colContext, groupBuilder);
                        }
                    }
                }
                // This must run after every col element has been read, so that groups still open
                // get closed.
                groupBuilder.Close();
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when the underlying store already holds an entry for this index.
        /// </summary>
        internal bool HasIndex(int index)
        {
            return _data.ContainsKey(index);
        }

        internal void ReadXml(ReadContext c)
        {
            ((IOfficeXmlSerializable)this).ReadXml(c);
        }

        void IOffice2003XmlSerializable.ReadXmlSpreadsheet(ReadContext context)
        {
            int nextColumnIndex = 0;

            while (context.ReaderLocalName == "Column")
            {
                using (var c = context.Read("Column"))
                {
                    // The Index attribute starts at one and is optional; when it is missing, the
                    // column follows the previous one. For example, Index=5 and then a Column with
                    // no Index give zero-based indices 4 and then 5.
                    int index = c.GetOptionalInteger(c.Namespace + "Index", nextColumnIndex + 1) - 1;

                    var column = new Column(Worksheet, index);
                    Add(column);

                    var styleId = c.GetOptionalString(c.Namespace + "StyleID");
                    // StyleLookup is a Dictionary, so a StyleID that was never registered throws
                    // KeyNotFoundException.
                    if (styleId != null)
                        column._styleRecord = c.GetData<StyleLookup>()[styleId];

                    double? width = c.GetOptionalDouble(c.Namespace + "Width");
                    if (width != null)
                        column.Width = PointsToPixelConverter.ToPixel(width.Value);

                    // This uses the index just resolved, so an explicit Index moves the running
                    // position for the columns after it.
                    nextColumnIndex = column.Index + 1;
                }
            }
        }
    }
}
