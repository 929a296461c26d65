/*
 * Reads a multiLvlStrRef chart element and turns its formula into a live range. The f text is
 * captured at once. Resolving it waits until the WorkbookResolver runs its ResolveActions, and it
 * uses the worksheet from the context when there is one, otherwise the workbook. SetRange then
 * stores the resolved reference. If the reference points at a real Range, SetRange subscribes to
 * its cell changes so that listeners are told Values and StringValues changed. Formula and Values
 * read invalidRange, so they need SetRange to have run first.
 */
using System;
using System.Collections.Generic;
using Office.Chart;
using Office.Core.Serialization;
using ExtensionElement = Office.Core.Serialization.ExtensionElement;

namespace Office.Spreadsheet.Chart
{
    internal class RangeMultiLevelStringReference : MultiLevelStringReference
    {
        InvalidRange invalidRange;
        #region Read/Write Xml
        protected override void ReadXmlCore(ReadContext context)
        {
            using (var c = context.Read("multiLvlStrRef"))
            {
                var f = c.ReadElementString("f");
                var wb = context.GetData<Workbook>();
                var ws = context.GetData<Worksheet>();
                
                // The sheet and workbook are captured now, so the deferred action resolves f
                // against the context of this element.
                c.GetData<WorkbookResolver>().ResolveActions.Add(() =>
                {
                    if (ws != null)
                        SetRange(new InvalidRange(ws, f));
                    else
                        SetRange(new InvalidRange(wb, f));
                });
                
                // The cached data is read past and not kept; Values is computed from the live
                // range instead.
                c.ReadOptionalElementAs<MultiLevelStringData>("multiLvlStrCache");
                Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }
        #endregion

        public override string Formula
        {
            get { return invalidRange.Formula; }
        }

        internal void SetRange(InvalidRange range)
        {
            invalidRange = range;
            // An unresolved formula still sets invalidRange for Formula, but no handler is
            // attached and no change is raised.
            if (range.Range == null)
                return;
            range.Range.CellValueChanged += range_CellValueChanged;
            NotifyPropertyChanged("Values");
        }

        void range_CellValueChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("Values"); 
            NotifyPropertyChanged("StringValues"); 
        }

        public override IEnumerable<object> Values
        {
            get
            {
                if (invalidRange.Range == null)
                    yield break;
                // Only non-empty cells are yielded, so blank cells make the sequence shorter than
                // the range.
                foreach (var cell in invalidRange.Range.GetNonEmptyCells())
                    yield return cell.Value;
            }
        }
    }



}
