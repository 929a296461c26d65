/*
 * Lays out HexBookmark models as a table and supplies three formatters that turn typed fields into
 * cell text. Each formatter casts the incoming value to the Field type it expects. On a mismatch
 * or null it writes a warning through TraceService and leaves text unchanged. A field without
 * content is also left unchanged, and only a populated field overwrites text. Source is named
 * through MemoryRangeUtil and Offset is printed as hexadecimal.
 */
using Data.Fields;
using Data.Memory;
using Data.Models;
using Layouts;
using Common.Resources;
using Services.Trace;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(HexBookmark))]
    class HexBookmarkTableLayout : AbstractTableLayout
    {
        public HexBookmarkTableLayout()
        {
            // Content and Notes share FormatContent, and Length and TextValue have no formatter.
            Columns.AddRange(new[]
			{
				new ColumnLayout {Name = "Source",  Caption = ResourceService.GetString("GlobalSource"),  Type = ColumnType.Text, ValueFormatter = FormatSource},
				new ColumnLayout {Name = "Offset",  Caption = ResourceService.GetString("GlobalOffset"),  Type = ColumnType.Text, ValueFormatter = FormatOffset},
				new ColumnLayout {Name = "Length", Caption = ResourceService.GetString("GlobalLength"), Type = ColumnType.Text},
				new ColumnLayout {Name = "Content", Caption = ResourceService.GetString("GlobalName"),  Type = ColumnType.Text, Width = 300, ValueFormatter = FormatContent}, 
                new ColumnLayout {Name = "Notes",  Caption = ResourceService.GetString("GlobalDescription"),  Type = ColumnType.Text, Width = 300, ValueFormatter = FormatContent},  
                new ColumnLayout {Name = "TextValue",  Caption = ResourceService.GetString("GlobalValue"),  Width = 300, Type = ColumnType.Text}
			});
        }

        /// <summary>
        /// Writes the string value of a Field&lt;string&gt; into text. A null or differently typed
        /// value is traced as a warning, and an empty field is skipped silently.
        /// </summary>
        static void FormatContent(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            Field<string> f = value as Field<string>;
            if (f == null)
            {
                TraceService.Trace(TraceLevel.Warning, "HexBookmark.Content is of incorrect type or null ({0}). Expecting Field<string>.", value == null ? "null" : value.GetType().Name);
                return;
            }
            if (!f.HasContent)
                return;
            text = f.Value;
        }

        private static void FormatOffset(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            Field<long> f = value as Field<long>;
            if (f == null)
            {
                TraceService.Trace(TraceLevel.Warning, "Offset or length is of incorrect type or null ({0}). Expecting Field<long>.", value == null ? "null" : value.GetType().Name);
                return;
            }
            if (!f.HasContent)
                return;
             // The x8 format pads to at least eight lowercase hex digits: 255 becomes
             // "0x000000ff", and a value above 0xffffffff prints all its digits. A negative long
             // prints in sixteen-digit two's complement, so -1 becomes "0xffffffffffffffff".
             text = string.Format("0x{0:x8}", f.Value);            
        }

        /// <summary>
        /// Resolves a Field&lt;MemoryRange&gt; to a display name through MemoryRangeUtil.GetName.
        /// </summary>
        private static void FormatSource(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            Field<MemoryRange> f = value as Field<MemoryRange>;
            if (f == null)
            {
                TraceService.Trace(TraceLevel.Warning, "HexBookmark.Source is of incorrect type or null ({0}). Expecting Field<MemoryRange>.", value == null ? "null" : value.GetType().Name);
                return;
            }
            if (!f.HasContent)
                return;
            text = MemoryRangeUtil.GetName(f.Value);
        }
    }
}
