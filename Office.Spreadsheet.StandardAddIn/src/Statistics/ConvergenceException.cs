/*
 * Parameterless ApplicationException subtype that adds no data or behaviour of its own.
 */
using System;

namespace Office.Spreadsheet.StandardAddIn.Statistics {

    internal class ConvergenceException : ApplicationException {
        public ConvergenceException() { }
    }

}
