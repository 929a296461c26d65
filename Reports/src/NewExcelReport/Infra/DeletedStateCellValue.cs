/*
 * Turns a DeletedState into string cell text, computed on each read of Value rather than stored.
 * In full mode, Deleted, Intact and Unknown each map to their own resource string, and any other
 * value gives an empty string. Otherwise only Deleted shows the "GlobalYes" resource, and every
 * other state is empty. The parameterless base constructor is used, so the raw _value stays unset.
 */
using System;
using Data.Files;
using Common.Resources;

namespace Reports.NewExcelReport.Infra
{
    [System.Diagnostics.DebuggerDisplay("Value={Value}")]
    public class DeletedStateCellValue : BaseCellValue
    {
        private readonly DeletedState _state;
        private readonly bool _showFullDeletedState;

        public DeletedStateCellValue(DeletedState state, bool showFullDeletedState = false)
        {
            _state = state;
            _showFullDeletedState = showFullDeletedState;
        }

        public override object Value
        {
            get
            {
                var str = string.Empty;
                if (_showFullDeletedState)
                {
                    switch (_state)
                    {
                        case DeletedState.Deleted:
                            str = ResourceService.GetString("ReportsNewDocumentReportColumnsdeleted");
                            break;
                        case DeletedState.Intact:
                            str = ResourceService.GetString("ReportsNewDocumentReportColumnsintact");
                            break;
                        case DeletedState.Unknown:
                            str = ResourceService.GetString("ReportsNewDocumentReportColumnsunknown");
                            break;
                        default:
                            break;
                    }
                }
                else
                    str = _state == DeletedState.Deleted ? ResourceService.GetString("GlobalYes") : string.Empty; 
                return str;
            }
        }
        /// <summary>
        /// Always reported as a string cell, even when the text is empty.
        /// </summary>
        public override Reports.NewExcelReport.Infra.CellType CellType { get { return Reports.NewExcelReport.Infra.CellType.String; } }
    }
}
