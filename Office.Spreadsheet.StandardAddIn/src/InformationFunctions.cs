/*
 * Implements the worksheet information functions as stateless static methods that either forward
 * to the cell and worksheet objects or classify a boxed value by its runtime type. Cell and Info
 * pass their text argument to Info on an ICell or an IWorksheet. The IS functions, N and Type
 * treat values by CLR type: double is a number, string is text, bool is a logical, Error is an
 * error value and null is an empty cell.
 */
namespace Office.Spreadsheet.StandardAddIn
{
    using Office.Spreadsheet.Extensibility;
    using System;

    [AddInFunctions]
    public static class InformationFunctions
    {
        /// <summary>
        /// When the optional reference is omitted, the formula's own cell, supplied as context, is
        /// the cell queried for info_type.
        /// </summary>
        public static object Cell([CellContext] ICell context, string info_type, [AcceptsFirstRangeCell, Optional(null)]ICell reference)
        {
            if (reference == null)
                reference = context;

            return reference.Info(info_type);
        }

        /// <summary>
        /// An Error value yields its Type; any other input yields the Errors.NaError value instead
        /// of a number.
        /// </summary>
        public static object ErrorType(object value)
        {
            var valueError = value as Error;
            if (valueError != null)
            {
                return valueError.Type;
            }

            return Errors.NaError;
        }


        public static object Info([WorksheetContext] IWorksheet worksheet, string type_text)
        {
            return worksheet.Info(type_text);
        }

        public static bool IsBlank([AccessCellValue(Force = true)] object s)
        {
            return (s == null);
        }

        /// <summary>
        /// The single item decides the result. A non-Error item gives false, and an Error gives
        /// true unless its type is NA, so #N/A alone returns false.
        /// </summary>
        public static bool IsErr(params object[] value)
        {
            if (value.Length != 1)
            {
                return true;
            }

            foreach (object item in value)
            {
                var error = item as Error;
                if (error == null)
                {
                    continue;
                }
                if (error.Type != Office.Spreadsheet.ErrorType.NA)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsError(params object[] value)
        {
            if (value.Length != 1)
            {
                return true;
            }
            foreach (object item in value)
            {
                if (item is Error)
                {
                    return true;
                }
            }
            return false;
        }
        public static bool IsLogical(object s)
        {
            return (s is bool);
        }

        public static bool IsNa(object s)
        {
            var error = s as Error;
            return ((error != null) && (error.Type == Office.Spreadsheet.ErrorType.NA));
        }

        /// <summary>
        /// Anything that is not a string counts as non-text, including null, numbers and errors.
        /// </summary>
        public static bool IsNonText(object value)
        {
            return !IsText(value);
        }

        /// <summary>
        /// Only a boxed double counts, so a DateTime value gives false here even though Type
        /// reports it as a number.
        /// </summary>
        public static bool IsNumber(object s)
        {
            return (s is double);
        }

        public static bool IsRef([NoCellAccess] object value)
        {
            return ((value is ICell) || (value is IRange));
        }

        public static bool IsText(object value)
        {
            return (value is string);
        }

        /// <summary>
        /// Numbers and errors pass through unchanged, and a DateTime is converted to double by
        /// worksheet.ChangeType. true and false become boxed int 1 and 0, not double. Text, null
        /// and any other value give 0.
        /// </summary>
        public static object N([WorksheetContext] IWorksheet worksheet, object s)
        {
            if (s is double)
            {
                return s;
            }
            if (s is DateTime)
            {
                return worksheet.ChangeType<double>((DateTime)s);
            }
            if (s is bool)
            {
                if ((bool)s)
                {
                    return 1;
                }
                return 0;
            }
            if (s is Error)
            {
                return s;
            }
            return 0;
        }

        public static Error NA()
        {
            return Errors.NaError;
        }
        /// <summary>
        /// null, double and DateTime give 1, string gives 2, bool 4, Error 16 and arrays 64. Any
        /// other type throws NotSupportedException.
        /// </summary>
        public static int Type([AccessCellValue(Force = true)] object value)
        {
            if (value == null)
                return 1;

            if ((value is double) || (value is DateTime))
                return 1;

            if (value is string)
                return 2;

            if (value is bool)
                return 4;

            if (value is Error)
                return 0x10;

            if ((value is IArray) || (value is Array))
                return 0x40;

            throw new NotSupportedException();
        }

    }
}
